// Stand-in for the store SDK's restore entry (RemoteIap_v4): nothing was bought, so nothing is restored.

public class RemoteIap_v4
{
    public static RemoteIap_v4 instance = new RemoteIap_v4();

    public void Restore()
    {
    }
}
