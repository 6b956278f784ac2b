/*
 * Wraps one opened model database and performs the link reversal on it. Open must succeed before
 * anything else, since every other member reaches the data through DataSource. Reversal reads the
 * element IDs stored in a selection set and keeps only those of the link element type with a
 * linear shape. It then swaps each kept link's start and stop node IDs in the topology fields,
 * advancing a progress bar once per link.
 */
namespace WaterObjects.NET.LinkRerverser
{
	using System;
	using System.Windows.Forms;
	using System.Collections;
	using Haestad.Domain;
	using Haestad.Domain.ModelingObjects;
	using Haestad.Delaware.ModelingObjects.Dynamic;
	using Haestad.Support.Support;

	internal class HydraulicModel
	{
		#region Constructors

		public HydraulicModel()
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// An empty path returns false at once; m_dataSource is set only after ds.Open returns, so
		/// a throwing open leaves DataSource unchanged, shows an error box and returns false.
		/// </summary>
		public bool Open (string filePath)
		{
			if( filePath.Equals(string.Empty) )	return false;

			DelawareDataSource ds = new DelawareDataSource();

			try
			{
				Cursor.Current = Cursors.WaitCursor;
				ds.SetConnectionProperty( ConnectionProperty.FilePath, filePath);
				ds.SetConnectionProperty( ConnectionProperty.ConnectionType, ConnectionType.Access );
				ds.SetConnectionProperty( ConnectionProperty.AutoPackOnClose, false );
				ds.Open();						
								
				m_dataSource = ds;

			}
			catch
			{
				MessageBox.Show("Error occured during opening the model database file", String.Empty, MessageBoxButtons.OK,MessageBoxIcon.Error);
				return false;
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
			return true;
		}

		public void LoadSelectionSet(ComboBox comboBox)
		{
			IList itemList = new ArrayList();
			
			ISelectionSet selectionSet = null;

			for(int i = 0; i < DomainDataSet.SelectionSetManager.Elements().Count; i++)
			{
				selectionSet = (ISelectionSet) DomainDataSet.SelectionSetManager.Elements()[i];
				// Key holds the label shown in the list, and Value holds the set the form reads
				// back as SelectedValue.
				itemList.Add( new DictionaryEntryEx( selectionSet.Label, selectionSet, DictionaryEntryExStringType.Display));
			}

			comboBox.DisplayMember = "Key";
			comboBox.ValueMember = "Value";
			comboBox.DataSource = null;
			comboBox.DataSource = itemList;
		}

		/// <summary>
		/// Every link is attempted even after a failure, and the result is true only if each swap
		/// succeeded; with 5 links and the third failing, the bar still reaches 5 and false is
		/// returned.
		/// </summary>
		public bool ReverseLinkDirection(ISelectionSet selectionSet, ProgressBar progressBar)
		{
			bool success = true;
			bool localSuccess = false;

			HmIDCollection linkIDs = GetValidElementIDs(IDsFromSelectionSet(selectionSet), LinkElementTypeID);

			progressBar.Minimum = 0;
			progressBar.Maximum = linkIDs.Count;
			progressBar.Value = 0;

			for(int i = 0; i < linkIDs.Count; i++)
			{
				localSuccess = SwapEndNodes(linkIDs[i]);
				success = success && localSuccess;
				progressBar.Value += 1;
			}

			return success;
		}
		
		private HmIDCollection GetValidElementIDs(HmIDCollection IDs, int domainElementTypeID)
		{
			// the passed in ids may not be valid Domain Element IDs
			// return only valid ones

			HmIDCollection validIDs = new HmIDCollection();
      
			for(int i = 0; i < IDs.Count; i++)
			{
				int elementTypeID = DomainDataSet.DomainElementTypeID(IDs[i]);
				IDomainElementManager domainElementManager = DomainDataSet.DomainElementManager(elementTypeID);
				// An ID is kept only when its type matches the requested type and that type
				// reports a linear network shape; input order is preserved.
				if(elementTypeID == domainElementTypeID && domainElementManager.DomainElementType().DomainElementShapeType() == DomainElementShapeType.LinearNetworkElement)
				{
          validIDs.Add(IDs[i]);

					System.Diagnostics.Debug.Print(domainElementManager.Element(IDs[i]).Label);
				}
			}
     
			return validIDs;
		}

		private HmIDCollection IDsFromSelectionSet(ISelectionSet selectionSet)
		{
			return (HmIDCollection) selectionSet.SelectionSetField("SelectionSetElementIDs").GetValue(selectionSet.Id);
		}

		private bool SwapEndNodes(int linkID)
		{
			try
			{
				IDomainElement link = DomainDataSet.DomainElementManager(LinkElementTypeID).Element(linkID);

				IEditField startNodeLookupField = (IEditField)link.DomainElementField("HMITopologyStartNodeID", "HMIDataSetTopology");
				IEditField stopNodeLookupField = (IEditField)link.DomainElementField("HMITopologyStopNodeID", "HMIDataSetTopology");

				// Both IDs are read before either write, so the second SetValue still sees the
				// original start node.
				int startNodeID = (int) startNodeLookupField.GetValue(linkID);
				int stopNodeID = (int) stopNodeLookupField.GetValue(linkID);

				startNodeLookupField.SetValue(linkID, stopNodeID);
				stopNodeLookupField.SetValue(linkID, startNodeID);

				return true;
			}
			catch
			{
				// Any exception counts this link as failed in ReverseLinkDirection.
				return false;
			}
		}
	
		#endregion

		#region Properties

		public DelawareDataSource DataSource
		{
			get{ return m_dataSource;	}
		}

		public IDomainDataSet DomainDataSet
		{
			// Needs a successful Open first, because with DataSource null this access throws.
			get{ return DataSource.DomainDataSetManager.DomainDataSet(1); }
		}

		#endregion

		#region Member Data

		/// <summary>
		/// Used both to filter the selection's IDs and to fetch the element manager when swapping
		/// end nodes.
		/// </summary>
		private const int LinkElementTypeID = 21;

		private DelawareDataSource m_dataSource;

		#endregion
	}
}
