/// <summary>
/// Which question a confirmation prompt asks; NONE is kept last.
/// </summary>
public enum ConfirmType
{
	//PAUSE TYPE
	PAUSE_MAINMENU,
	PAUSE_MAP,
	//END OF PAUSE
	MAINMENU_EXIT,
	DELETE_PROFILE,

	RETRY_LEVEL,

	NONE,
	QUIT_LEVEL = PAUSE_MAINMENU
};
