// Usings every file of the program gets.
global using static Client.Helpers.BuilderHelper;
global using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;
// The action states are named in files of other namespaces (the state manager of the menus).
global using ActionState = Client.Views.Controls.ActionState;
