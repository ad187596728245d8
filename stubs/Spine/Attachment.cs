// Stand-in for the Spine runtime's attachments: named parts that hold what they show (a Sprite in this stand-in) and draw nothing.
namespace Spine
{
    public abstract class Attachment
    {
        protected Attachment(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class RegionAttachment : Attachment
    {
        public RegionAttachment(string name) : base(name)
        {
        }

        public string Path { get; set; }
        /// <summary>What the attachment shows: the Sprite it was made from, if any.</summary>
        public object RendererObject { get; set; }
    }

    public class MeshAttachment : Attachment
    {
        public MeshAttachment(string name) : base(name)
        {
        }

        public string Path { get; set; }
        /// <summary>What the attachment shows: the Sprite it was made from, if any.</summary>
        public object RendererObject { get; set; }
    }
}
