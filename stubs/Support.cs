// Stand-in for the modelling product's data-source library: the id collection and the list entry.
namespace Haestad.Support.Support
{
	using System.Collections.Generic;

	public class HmIDCollection : List<int>
	{
	}

	public enum DictionaryEntryExStringType
	{
		Display
	}

	/// <summary>A key and a value, for lists that bind DisplayMember "Key" and ValueMember "Value".</summary>
	public class DictionaryEntryEx
	{
		public DictionaryEntryEx(object key, object value, DictionaryEntryExStringType stringType)
		{
			Key = key;
			Value = value;
		}

		public object Key { get; private set; }

		public object Value { get; private set; }
	}
}
