// Stand-in for the modelling product's data-source library. It keeps a model in a plain-text file,
// one record a line, the label last:
//   node <id> <element type id> <label>
//   link <id> <element type id> <start node id> <stop node id> <label>
//   set <id> <element ids, comma-separated> <label>
namespace Haestad.Domain.ModelingObjects
{
	public enum ConnectionProperty
	{
		FilePath,
		ConnectionType,
		AutoPackOnClose
	}

	public enum ConnectionType
	{
		Access
	}
}

namespace Haestad.Delaware.ModelingObjects.Dynamic
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using Haestad.Domain;
	using Haestad.Domain.ModelingObjects;
	using Haestad.Support.Support;

	public class DelawareDataSource
	{
		private readonly Dictionary<ConnectionProperty, object> connectionProperties = new Dictionary<ConnectionProperty, object>();
		private ModelDataSet dataSet;

		public void SetConnectionProperty(ConnectionProperty property, object value)
		{
			connectionProperties[property] = value;
		}

		public void Open()
		{
			ModelDataSet model = new ModelDataSet();
			foreach (string line in File.ReadAllLines(FilePath).Where(l => l.Trim().Length > 0))
			{
				int fieldCount = line.StartsWith("link ") ? 6 : 4;
				string[] f = line.Split(new[] { ' ' }, fieldCount);
				if (f.Length < fieldCount)
					throw new FormatException("Not a model record: " + line);
				if (f[0] == "set")
					model.SelectionSets.Add(new ModelSelectionSet(model, int.Parse(f[1]), f[3], f[2].Split(',').Select(int.Parse)));
				else if (f[0] == "node")
					model.Add(new ModelElement(model, int.Parse(f[1]), int.Parse(f[2]), f[3], null));
				else if (f[0] == "link")
					model.Add(new ModelElement(model, int.Parse(f[1]), int.Parse(f[2]), f[5], new[] { int.Parse(f[3]), int.Parse(f[4]) }));
				else
					throw new FormatException("Not a model record: " + line);
			}
			dataSet = model;
			DomainDataSetManager = new DomainDataSetManager(model);
		}

		/// <summary>Writes the model back to its file.</summary>
		public void Close()
		{
			File.WriteAllLines(FilePath, dataSet.DomainElements.Values.Select(e => e.ToString())
				.Concat(dataSet.SelectionSets.Cast<ModelSelectionSet>().Select(s => s.ToString())));
		}

		public DomainDataSetManager DomainDataSetManager { get; private set; }

		private string FilePath
		{
			get { return (string)connectionProperties[ConnectionProperty.FilePath]; }
		}
	}

	public class DomainDataSetManager
	{
		private readonly ModelDataSet dataSet;

		internal DomainDataSetManager(ModelDataSet dataSet)
		{
			this.dataSet = dataSet;
		}

		/// <summary>A model file holds one data set, with id 1.</summary>
		public IDomainDataSet DomainDataSet(int id)
		{
			if (id != 1)
				throw new ArgumentException("No data set " + id);
			return dataSet;
		}
	}

	internal class ModelDataSet : IDomainDataSet, ISelectionSetManager
	{
		public readonly Dictionary<int, ModelElement> DomainElements = new Dictionary<int, ModelElement>();
		public readonly ArrayList SelectionSets = new ArrayList();
		public readonly Dictionary<int, DomainElementShapeType> Shapes = new Dictionary<int, DomainElementShapeType>();

		public void Add(ModelElement element)
		{
			DomainElementShapeType shape;
			if (Shapes.TryGetValue(element.TypeID, out shape) && shape != element.Shape)
				throw new FormatException("Element type " + element.TypeID + " holds nodes and links");
			Shapes[element.TypeID] = element.Shape;
			DomainElements.Add(element.Id, element);
		}

		public ISelectionSetManager SelectionSetManager
		{
			get { return this; }
		}

		IList ISelectionSetManager.Elements()
		{
			return SelectionSets;
		}

		public int DomainElementTypeID(int id)
		{
			return DomainElements[id].TypeID;
		}

		public IDomainElementManager DomainElementManager(int domainElementTypeID)
		{
			if (!Shapes.ContainsKey(domainElementTypeID))
				throw new ArgumentException("No element type " + domainElementTypeID);
			return new ModelElementManager(this, domainElementTypeID);
		}
	}

	internal class ModelElementManager : IDomainElementManager, IDomainElementType
	{
		private readonly ModelDataSet dataSet;
		private readonly int typeID;

		public ModelElementManager(ModelDataSet dataSet, int typeID)
		{
			this.dataSet = dataSet;
			this.typeID = typeID;
		}

		public IDomainElementType DomainElementType()
		{
			return this;
		}

		public DomainElementShapeType DomainElementShapeType()
		{
			return dataSet.Shapes[typeID];
		}

		public IDomainElement Element(int id)
		{
			ModelElement element;
			if (!dataSet.DomainElements.TryGetValue(id, out element) || element.TypeID != typeID)
				throw new ArgumentException("No element " + id + " of type " + typeID);
			return element;
		}
	}

	internal class ModelElement : IDomainElement
	{
		private static readonly string[] TopologyFields = { "HMITopologyStartNodeID", "HMITopologyStopNodeID" };
		private readonly ModelDataSet dataSet;
		private readonly int[] endNodeIDs;

		public ModelElement(ModelDataSet dataSet, int id, int typeID, string label, int[] endNodeIDs)
		{
			this.dataSet = dataSet;
			Id = id;
			TypeID = typeID;
			Label = label;
			this.endNodeIDs = endNodeIDs;
		}

		public int Id { get; private set; }

		public int TypeID { get; private set; }

		public string Label { get; private set; }

		public DomainElementShapeType Shape
		{
			get { return endNodeIDs == null ? DomainElementShapeType.PointNetworkElement : DomainElementShapeType.LinearNetworkElement; }
		}

		/// <summary>Links have the start and stop node fields of the topology group.</summary>
		public IField DomainElementField(string fieldName, string fieldGroup)
		{
			int index = Array.IndexOf(TopologyFields, fieldName);
			if (index < 0 || fieldGroup != "HMIDataSetTopology" || endNodeIDs == null)
				throw new ArgumentException("No field " + fieldGroup + "." + fieldName);
			return new ModelField(id => LinkOf(id).endNodeIDs[index], (id, value) => LinkOf(id).endNodeIDs[index] = (int)value);
		}

		private ModelElement LinkOf(int id)
		{
			return (ModelElement)dataSet.DomainElementManager(TypeID).Element(id);
		}

		public override string ToString()
		{
			return endNodeIDs == null ? string.Join(" ", "node", Id, TypeID, Label)
				: string.Join(" ", "link", Id, TypeID, endNodeIDs[0], endNodeIDs[1], Label);
		}
	}

	internal class ModelSelectionSet : ISelectionSet
	{
		private readonly ModelDataSet dataSet;
		private readonly HmIDCollection elementIDs = new HmIDCollection();

		public ModelSelectionSet(ModelDataSet dataSet, int id, string label, IEnumerable<int> elementIDs)
		{
			this.dataSet = dataSet;
			Id = id;
			Label = label;
			this.elementIDs.AddRange(elementIDs);
		}

		public int Id { get; private set; }

		public string Label { get; private set; }

		/// <summary>The field "SelectionSetElementIDs" gives the element ids of a set by the set's id.</summary>
		public IField SelectionSetField(string fieldName)
		{
			if (fieldName != "SelectionSetElementIDs")
				throw new ArgumentException("No field " + fieldName);
			return new ModelField(id => dataSet.SelectionSets.Cast<ModelSelectionSet>().First(s => s.Id == id).elementIDs, null);
		}

		public override string ToString()
		{
			return string.Join(" ", "set", Id, string.Join(",", elementIDs), Label);
		}
	}

	internal class ModelField : IEditField
	{
		private readonly Func<int, object> getValue;
		private readonly Action<int, object> setValue;

		public ModelField(Func<int, object> getValue, Action<int, object> setValue)
		{
			this.getValue = getValue;
			this.setValue = setValue;
		}

		public object GetValue(int id)
		{
			return getValue(id);
		}

		public void SetValue(int id, object value)
		{
			setValue(id, value);
		}
	}
}
