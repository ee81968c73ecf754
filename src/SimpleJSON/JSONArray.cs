/*
 * JSON array node backed by a list. Reading an index outside the list returns a lazy creator tied
 * to this array instead of throwing, and writing outside it appends. String keys are ignored:
 * keyed reads give a lazy creator, while keyed writes and Add append. It prints as a compact or
 * indented bracketed list, and its binary form is an Array tag, the count, then each child in
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SimpleJSON
{
	public class JSONArray : JSONNode, IEnumerable
	{
		private List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNode this[int aIndex] 
		{ 
			get 
			{
				if (aIndex<0 || aIndex >= m_List.Count)
					return new JSONLazyCreator(this);
				return m_List[aIndex]; 
			}
			set 
			{
				// Any out-of-range index, negative included, appends, so arr[-1] = x and arr[100]
				// = x both add x at the end.
				if (aIndex<0 || aIndex >= m_List.Count)
					m_List.Add(value);
				else
					m_List[aIndex] = value; 
			}
		}

		public override JSONNode this[string aKey] 
		{ 
			get { return new JSONLazyCreator(this); } 
			set { m_List.Add(value); }
		}

		public override int Count
		{
			get { return m_List.Count; }
		}

		public override void Add(string aKey, JSONNode aItem)
		{
		    m_List.Add(aItem);
		}
		
		public override JSONNode Remove(int aIndex)
		{
            // Out-of-range indices return null rather than throwing.
            if (aIndex < 0 || aIndex >= m_List.Count)
                return null;
            JSONNode tmp = m_List[aIndex];
            m_List.RemoveAt(aIndex);
            return tmp;
		}
		
		public override JSONNode Remove(JSONNode aNode)
		{
            // Returns the given node whether or not it was in the list.
            m_List.Remove(aNode);
            return aNode;
		}

		public override IEnumerable<JSONNode> Childs 
		{
			get 
			{
				foreach(JSONNode N in m_List)
					yield return N;
			}
		}

		public IEnumerator GetEnumerator()
		{
            foreach (JSONNode N in m_List)
                yield return N;
		}


		public override string ToString ()
		{
			string tmp = "[ ";
            foreach (JSONNode N in m_List)
            {
                // The string is exactly "[ " (length 2) until the first element is added, so a
                // comma goes before every element but the first.
                if (tmp.Length > 2)
                    tmp += ", ";
                tmp += N.ToString();
            }
			tmp += " ]";
			return tmp;
		}

		public override string ToString (string aPrefix)
		{
			string tmp = "[ ";
            foreach (JSONNode N in m_List)
            {
                // After the first element the string is longer than 3 characters, so commas
                // precede every later element, each on its own line indented by aPrefix plus three
                // spaces.
                if (tmp.Length > 3)
                    tmp += ", ";
				tmp += "\n" + aPrefix + "   ";
                tmp += N.ToString(aPrefix + "   ");
            }
			tmp +=  "\n" + aPrefix + "]";
			return tmp;
		}

		public override void Serialize (System.IO.BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Array);
			// The count is written before the children, so a reader knows how many nodes follow.
			aWriter.Write(m_List.Count);
			for(int i = 0; i < m_List.Count; i++)
			{
				m_List[i].Serialize(aWriter);
			}
		}
	}
}
