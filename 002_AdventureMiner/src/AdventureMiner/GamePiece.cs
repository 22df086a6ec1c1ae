/*
 * A scene component whose only data is an id string.
 */
using UnityEngine;

namespace AdventureMiner
{
    public class GamePiece : MonoBehaviour
    {
        public string id;
    }
}
