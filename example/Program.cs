// The example host: starts the game at its start screen and runs the commands typed on standard input.
Host.Start();
string line;
while ((line = System.Console.ReadLine()) != null)
    Host.Run(line);
