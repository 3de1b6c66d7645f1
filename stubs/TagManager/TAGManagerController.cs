// Stand-in for the tag manager remote config SDK (TAGManagerController): no remote values, every
// key answers its default.

public class TAGManagerController
{
    static TAGManagerController instance = new TAGManagerController();

    public static TAGManagerController GetInstance()
    {
        return instance;
    }

    public string GetString(string key, string defaultValue)
    {
        return defaultValue;
    }
}
