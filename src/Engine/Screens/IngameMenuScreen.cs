// In play, the menu button and the return to the application lead to the main menu, which hides the in-game panels.
public static class IngameMenuScreen
{
    public static void DoShow()
    {
        App.LoadLevel("main_menu");
    }
}
