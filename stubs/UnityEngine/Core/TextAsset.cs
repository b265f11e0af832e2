// Stand-in for UnityEngine.TextAsset (Unity engine): a text file loaded by Resources or an AssetBundle.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            this.text = text ?? "";
            data = Encoding.UTF8.GetBytes(this.text);
        }

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
            text = Encoding.UTF8.GetString(bytes);
        }

        public string text { get; }

        public byte[] bytes => (byte[])data.Clone();

        public override string ToString() => text;
    }
}
