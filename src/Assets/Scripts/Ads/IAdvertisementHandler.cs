/// <summary>
/// Declares two parameterless callbacks, Finished and Failed, for implementers to supply.
/// </summary>
public interface IAdvertisementHandler
{
    void Finished();
    void Failed();
}
