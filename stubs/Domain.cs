// Stand-in for the modelling product's data-source library: the model's types as this tool calls them.
namespace Haestad.Domain
{
	using System.Collections;

	public enum DomainElementShapeType
	{
		PointNetworkElement,
		LinearNetworkElement
	}

	public interface IField
	{
		object GetValue(int id);
	}

	public interface IEditField : IField
	{
		void SetValue(int id, object value);
	}

	public interface IDomainElement
	{
		string Label { get; }

		IField DomainElementField(string fieldName, string fieldGroup);
	}

	public interface IDomainElementType
	{
		DomainElementShapeType DomainElementShapeType();
	}

	public interface IDomainElementManager
	{
		IDomainElementType DomainElementType();

		IDomainElement Element(int id);
	}

	public interface ISelectionSet
	{
		int Id { get; }

		string Label { get; }

		IField SelectionSetField(string fieldName);
	}

	public interface ISelectionSetManager
	{
		IList Elements();
	}

	public interface IDomainDataSet
	{
		ISelectionSetManager SelectionSetManager { get; }

		int DomainElementTypeID(int id);

		IDomainElementManager DomainElementManager(int domainElementTypeID);
	}
}
