/// <summary>
/// Gives each logical scene its scene name. For six UI scenes the name depends on
/// MasterUIController.Device: PHONE selects the "...Phone" variant, and any other device gets the
/// base name. Bootstrap, MasterUI and Sounds use a single name on every device.
/// </summary>
public class SceneDefinitions {

    /// <summary>
    /// Each getter reads Device again on every access, so the name follows the current device value
    /// rather than one fixed at startup.
    /// </summary>
    public static string LAUNCHER {
        get {
            return MasterUIController.Device == MasterUIController.Devices.PHONE ? "LauncherPhone" : "Launcher";
        }
    }

    public static string LOBBY {
        get {
            return MasterUIController.Device == MasterUIController.Devices.PHONE ? "LobbyUIPhone" : "LobbyUI";
        }
    }

    public static string SHARED {
        get {
            return MasterUIController.Device == MasterUIController.Devices.PHONE ? "SharedUIPhone" : "SharedUI";
        }
    }

    public static string DIALOG {
        get {
            return MasterUIController.Device == MasterUIController.Devices.PHONE ? "DialogUIPhone" : "DialogUI";
        }
    }

    public static string GAME {
        get {
            return MasterUIController.Device == MasterUIController.Devices.PHONE ? "GameUIPhone" : "GameUI";
        }
    }

    public static string FORTUNEBROWSER {
        get {
            return MasterUIController.Device == MasterUIController.Devices.PHONE ? "FortuneBrowserUIPhone" : "FortuneBrowserUI";
        }
    }

    /// <summary>
    /// Unlike the read-only properties above, these three are plain static fields and can be
    /// reassigned at run time.
    /// </summary>
    public static string BOOTSTRAP = "Bootstrap";
    public static string MASTER_UI = "MasterUI";
    public static string SOUNDS = "Sounds";
}
