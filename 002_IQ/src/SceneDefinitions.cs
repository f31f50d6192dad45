/// <summary>
/// Phone devices get their own layout scene, picked on every read from the current Device value.
/// Bootstrap, MasterUI and Sounds have one variant for all devices.
/// </summary>
public class SceneDefinitions {

    public static string LAUNCHER {
        get {
            return MasterUIController.Device == SCREEN_SIZE.Phone ? "LauncherPhone" : "Launcher";
        }
    }

    public static string LOBBY {
        get {
            return MasterUIController.Device == SCREEN_SIZE.Phone ? "LobbyUIPhone" : "LobbyUI";
        }
    }

    public static string SHARED {
        get {
            return MasterUIController.Device == SCREEN_SIZE.Phone ? "SharedUIPhone" : "SharedUI";
        }
    }

    public static string DIALOG {
        get {
            return MasterUIController.Device == SCREEN_SIZE.Phone ? "DialogUIPhone" : "DialogUI";
        }
    }

    public static string GAME {
        get {
            return MasterUIController.Device == SCREEN_SIZE.Phone ? "GameUIPhone" : "GameUI";
        }
    }

    public static string FORTUNEBROWSER {
        get {
            return MasterUIController.Device == SCREEN_SIZE.Phone ? "FortuneBrowserUIPhone" : "FortuneBrowserUI";
        }
    }

    public static string BOOTSTRAP = "Bootstrap";
    public static string MASTER_UI = "MasterUI";
    public static string SOUNDS = "Sounds";
}
