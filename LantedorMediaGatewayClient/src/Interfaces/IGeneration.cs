namespace Lantedor.Media.Gateway.Client.Interfaces
{
    /// <summary>
    /// Numbers the play and seek requests of a stream, so frames of an earlier request can be told
    /// apart.
    /// </summary>
    public interface IGeneration
    {
        int Number { get; }

        IGeneration Next();

        int Serialize();
    }
}
