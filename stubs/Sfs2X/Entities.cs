// Replacement for the SmartFox client API, written from its callers: rooms and users
// (Sfs2X.Entities).

namespace Sfs2X.Entities
{
    /// <summary>
    /// Only the id, name and game flag are kept; the SmartFox Room also carries its group, user
    /// counts, variables and more.
    /// </summary>
    public interface Room
    {
        int Id { get; }
        string Name { get; }
        bool IsGame { get; set; }
    }

    public interface User
    {
        int Id { get; }
        string Name { get; }
    }

    public class SFSRoom : Room
    {
        public int Id { get; private set; }
        public string Name { get; private set; }
        public bool IsGame { get; set; }

        public SFSRoom(int id, string name, bool isGame = false)
        {
            Id = id;
            Name = name;
            IsGame = isGame;
        }

        public override string ToString() { return "[Room: " + Name + ", Id: " + Id + ", IsGame: " + IsGame + "]"; }
    }

    public class SFSUser : User
    {
        public int Id { get; private set; }
        public string Name { get; private set; }

        public SFSUser(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public override string ToString() { return "[User: " + Name + ", Id: " + Id + "]"; }
    }
}
