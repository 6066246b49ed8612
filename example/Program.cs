// Starts the game in the host and feeds it standard input, a command a line, printing what the
// command says and then the status.
EggsHost host = new EggsHost ();
host.Load ();
System.Console.WriteLine (host.Status ());
for (string line; (line = System.Console.ReadLine ()) != null;) {
	string said = host.Run (line);
	if (said.Length > 0) {
		System.Console.WriteLine (said);
	}
	System.Console.WriteLine (host.Status ());
}
