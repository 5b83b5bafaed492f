// Values shared by the dialogs.
public static class Constants
{
	public const int DIALOG_LAYER = 8;
	public const int DEFAULT_PARTICLE_LAYER = 0;

	public const string ATLAS_GAMEPLAY = "Atlases/Gameplay/Gameplay";
	public const string RECT = "Rect";
	public const string BACK = "DialogBack";
	public const string CLOSE_BUTTON = "CloseButton";
	public const string CONSUL = "Consul";

	public const string BOOK_FONT_PATH = "Fonts/MyriadPro";
	public const string CAPTION_FONT_PATH = "Fonts/Rodchenko";
	public const int TEXT_FONT_SIZE = 30;

	public const float MAX_FILL = 0.8f;
	public const float BUTTON_FILL = 0.9f;

	/// <summary>
	/// Both paths end in "/" so a name can be appended directly: SFX_PATH + "Click" gives
	/// "Audio/SFX/Click".
	/// </summary>
	public const string SFX_PATH = "Audio/SFX/";
	public const string PARTICLES_PATH = "Particles/";

	public const string WAITING_INDICATOR = "Waiting";
	public const string FREE_LABLE = "Free";
	public const string UNKNOWN_VALUE_LABLE = "N/A";
}
