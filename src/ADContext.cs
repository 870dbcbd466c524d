
/// <summary>
/// Plain data holders: ADResult records an ad's outcome, and ADContext bundles a request's type,
/// slot, id and result.
/// </summary>
public class ADResult
{
    public bool isSuccess;
    public ADFailReason failReason;
    public int errorCode;

    public ADResult()
    {

    }
}

public class ADContext
{
    public ADType type;
    public string slot;

    public int id;

    public ADResult result;

    public ADContext()
    {

    }
}
