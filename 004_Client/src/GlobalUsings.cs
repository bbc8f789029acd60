// Usings every file of the program gets.
global using static Client.Helpers.BuilderHelper;
global using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;
