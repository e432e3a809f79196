// The start: a console host that plays Unity's part. It starts the game on "menu" and runs it as typed commands say.
using VikingsInLove.Example;

Host.Start();
System.Console.WriteLine("Vikings in Love. Type help for the commands.");
System.Console.Write(Host.Show());
string line;
while ((line = System.Console.ReadLine()) != null)
{
	string output = Host.Run(line);
	if (output.Length > 0) System.Console.Write(output);
	if (Host.Quit) break;
}
