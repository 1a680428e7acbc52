namespace DorreLio
{
    /// <summary>
    /// Ids of lines in the language's strings.txt (line n has id n).
    /// </summary>
    enum StringsEnum
    {
        MENU_SELECT_PLAY = 1,
        MENU_SELECT_OPTIONS = 2,
        MENU_SELECT_ALBUM = 3,
        MENU_SELECT_ACHIEVEMENTS = 4,
        MENU_SELECT_CREDITS = 5,
        MENU_SELECT_QUIT = 63,
        MENU_UI_ACHIEVEMENTS_PAGE = 52,
        ACHIEVEMENT_CRYPTIC = 53,
    }
}
