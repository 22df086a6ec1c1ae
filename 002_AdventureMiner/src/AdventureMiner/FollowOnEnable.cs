/*
 * Snaps this object to the followed transform's position and rotation each time it is enabled.
 */
using UnityEngine;

namespace AdventureMiner
{
    public class FollowOnEnable : MonoBehaviour
    {
        [SerializeField] private Transform followed;

        private void OnEnable()
        {
            transform.position = followed.position;
            transform.rotation = followed.rotation;
        }
    }
}
