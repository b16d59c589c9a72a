// Host example: does the host's part for the app. Filled in by its issue.
Console.WriteLine("not yet");
