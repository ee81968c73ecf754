/*
 * Stand-in for SimpleJSON's node base (JSONNode), its binary tags, and JSONLazyCreator: the node a
 * missing index or key reads as. Assigning into it makes it real, as an array holding the value,
 * added to the node it was read from.
 */
using System.Collections.Generic;
using System.IO;

namespace SimpleJSON
{
    public enum JSONBinaryTag { Array = 1, Class = 2, Value = 3, IntValue = 4, DoubleValue = 5, BoolValue = 6, FloatValue = 7 }

    public abstract class JSONNode
    {
        public virtual JSONNode this[int aIndex] { get { return null; } set { } }
        public virtual JSONNode this[string aKey] { get { return null; } set { } }
        public virtual int Count { get { return 0; } }
        public virtual void Add(string aKey, JSONNode aItem) { }
        public virtual JSONNode Remove(int aIndex) { return null; }
        public virtual JSONNode Remove(JSONNode aNode) { return aNode; }
        public virtual IEnumerable<JSONNode> Childs { get { yield break; } }
        public virtual string ToString(string aPrefix) { return ToString(); }
        public virtual void Serialize(BinaryWriter aWriter) { }
    }

    public class JSONLazyCreator : JSONNode
    {
        private JSONNode m_Node;
        private JSONArray m_Created;

        public JSONLazyCreator(JSONNode aNode) { m_Node = aNode; }

        public override JSONNode this[int aIndex] { get { return new JSONLazyCreator(this); } set { Add("", value); } }
        public override JSONNode this[string aKey] { get { return new JSONLazyCreator(this); } set { Add(aKey, value); } }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (m_Created == null)
            {
                m_Created = new JSONArray();
                m_Node.Add("", m_Created);
            }
            m_Created.Add(aKey, aItem);
        }

        public override string ToString() { return ""; }
        public override string ToString(string aPrefix) { return ""; }
    }
}
