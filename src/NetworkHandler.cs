/// <summary>
/// Holds a named string callback together with a persists flag. The constructor sets all three
/// fields, and each property reads or replaces its field without any checks.
/// </summary>
class NetworkHandler {
    private string name;
    private System.Action<string> handler;
    private bool persists;

    public NetworkHandler(string name, System.Action<string> handler, bool persists=false) {
        this.name = name;
        this.handler = handler;
        this.persists = persists;
    }

    public string Name {
        get { return name; }
        set { name = value; }
    }

    public System.Action<string> Handler {
        get { return handler; }
        set { handler = value; }
    }

    public bool Persists {
        get { return persists; }
        set { persists = value; }
    }
}
