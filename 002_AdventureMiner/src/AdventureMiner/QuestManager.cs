using System.Collections;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The quests of the current zone's lobby.
    /// </summary>
    public class QuestManager
    {
        public static QuestManager Instance { get; } = new QuestManager();

        public Transform Lobby;

        /// <summary>
        /// The lobby's event triggers, which give the quests.
        /// </summary>
        public EventTrigger[] QuestGivers { get; private set; } = new EventTrigger[0];

        public bool IntroFinished { get; private set; }

        /// <summary>
        /// The intro ends the frame after it is asked to.
        /// </summary>
        public IEnumerator FinishIntro()
        {
            yield return null;
            IntroFinished = true;
        }

        public void FindQuestGivers()
        {
            QuestGivers = Lobby != null ? Lobby.GetComponentsInChildren<EventTrigger>() : new EventTrigger[0];
        }
    }
}
