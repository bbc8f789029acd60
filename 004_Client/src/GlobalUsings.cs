// Usings every file of the program gets.
global using static Client.Helpers.BuilderHelper;
