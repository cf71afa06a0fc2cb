// The start: loads the scene, then takes one typed command a line until quit.
using System;

commandShell.start();
Console.WriteLine("BreizhBags: show | click PATH | hold PATH | type PATH TEXT | drag PATH PATH | tap PATH | key escape | quit");
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
	string result = commandShell.run(line);
	if (result.Length > 0) Console.WriteLine(result.TrimEnd('\n'));
}
