/// <summary>
/// Handles one console command from its parameters and returns text.
/// </summary>
public delegate string CommandHandler(string[] commandparams);
