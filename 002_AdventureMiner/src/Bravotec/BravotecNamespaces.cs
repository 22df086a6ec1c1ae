using UnityEngine;

namespace Bravotec.DataControl.UserData
{
    /// <summary>
    /// The user's saved data.
    /// </summary>
    public class UserService
    {
        public void Save()
        {
            PlayerPrefs.SetInt("USER_DATA_SAVED", 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Picks the service that keeps the user's data: the local one here.
    /// </summary>
    public class UserServiceSelector
    {
        public static UserServiceSelector Instance { get; } = new UserServiceSelector();

        public UserService UserService { get; } = new UserService();
    }
}

// Markers: the Bravotec scripts import these namespaces without using a name from them.
namespace Bravotec.DataControl { public static class ImportedNamespace { } }
namespace Bravotec.Common { public static class ImportedNamespace { } }
namespace Bravotec.CustomSceneManagement { public static class ImportedNamespace { } }
namespace Bravotec.AnalyticsControl { public static class ImportedNamespace { } }
namespace Bravotec.LiveOpsControl { public static class ImportedNamespace { } }
namespace Bravotec.LiveOpsControl.LiveOpsControllers { public static class ImportedNamespace { } }
