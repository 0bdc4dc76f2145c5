/// <summary>
/// A card the sentry looked at: action 0 put back, 1 discarded, 2 removed; cardindex is its place
/// among the looked-at cards.
/// </summary>
public class SentryCardBean
{
    public int action;
    public int cardcode;
    public int cardindex;
}
