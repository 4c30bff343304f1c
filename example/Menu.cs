// Scene 0's art as the editor's project would hold it: blank placeholders registered under each
// path the scripts load (Resources/UI textures, Resources/Fonts), the GUI skin and avatar previews.
using UnityEngine;
using UnityEngine.StandIn;

public static partial class Scenes
{
    // The inspector's StartMenu.FastLogin box (program argument "fastlogin").
    public static bool FastLogin;

    static readonly string[] UITextures =
    {
        "TitleConnect", "TitleLevel", "TitlePlayer", "TitleAvatar", "TitleStart", "TitleUserProfile",
        "ButtonNormal", "ButtonOver", "Label", "LabelOver", "Background", "ErrorBackground",
        "ScrollbarTrack", "ScrollbarThumb", "ArrowLeft", "ArrowLeftOver", "ArrowRight", "ArrowRightOver",
        "TextArea", "ButtonGreen", "ButtonYellow", "ButtonRed", "ButtonBlack", "ButtonWhite",
        "GreenIcon", "YellowIcon", "GrayIcon", "BlackIcon", "PlayerIcon", "PatientIcon", "FollowingIcon",
        "vehicleIcon", "healthbar", "Crosshair", "guncrosshair", "guncrosshairselect", "DropArrow",
        "PatientsCarried", "UnitBack", "Printer-icon", "Panel Select Cursor New",
    };

    // Avatar preview prefabs (SelectAvatarScreen lines them up; fast login picks 2 "Fireman3" and
    // 3 "PoliceSWAT"; Props.cs arms 3 and makes 4 the spectator).
    static GameObject[] menuAvatars;

    static void RegisterMenuResources()
    {
        foreach (var name in UITextures)
        {
            Host.RegisterResource("UI/" + name, new Texture2D(200, 40, TextureFormat.ARGB32, false) { name = name });
        }
        Host.RegisterResource("Fonts/corbel", new Font { name = "corbel" });
        menuAvatars = new GameObject[5];
        for (int i = 0; i < menuAvatars.Length; i++) menuAvatars[i] = AvatarPrefab("Avatar" + i);
        PropsAvatars();
        if (VR) foreach (var avatar in menuAvatars) AddVRRig(avatar);
    }
}
