namespace Renrebex.ColorSwitch.Purchasing
{
    /// <summary>
    /// An offer of the game, named by the id of its pack on the backend.
    /// </summary>
    public class IapPack
    {
        public string Id { get; private set; }

        public IapPack(string id)
        {
            Id = id;
        }
    }
}
