// Stand-in for the Unity package backend: filled in by its issue.
var app = WebApplication.CreateBuilder(args).Build();
app.Run();
