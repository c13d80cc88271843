// Starts the game as a console program: progress is kept in prefs.txt in the working folder, and the
// commands are read one a line from standard input.
using System;

Host.Start("prefs.txt");
Console.WriteLine(Host.Usage);
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit") Console.Write(Host.Do(line));
