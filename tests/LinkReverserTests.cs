/*
 * Tests the batch link-reversal form and HydraulicModel on throwaway copies of Sample.swg.mdb, so
 * each test can change and save its own model. Tests reach selection sets and link end nodes
 * through the model's domain data set. They check which form controls are enabled, which
 * selection-set labels are listed, and which end nodes are saved after a reversal.
 */
namespace WaterObjects.NET.LinkRerverser.Tests
{
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Windows.Forms;
	using Haestad.Domain;
	using Haestad.Support.Support;
	using WaterObjects.NET.LinkRerverser.Forms;
	using Xunit;

	public class LinkReverserTests
	{
		/// <summary>
		/// Overwrites whatever is at path, such as the empty file that GetTempFileName creates,
		/// then fails the test unless Open returns true.
		/// </summary>
		private static HydraulicModel OpenCopyOfSample(string path)
		{
			File.Copy("Sample.swg.mdb", path, true);
			HydraulicModel model = new HydraulicModel();
			Assert.True(model.Open(path));
			return model;
		}

		private static ISelectionSet SelectionSet(HydraulicModel model, string label)
		{
			return model.DomainDataSet.SelectionSetManager.Elements().Cast<ISelectionSet>().Single(s => s.Label == label);
		}

		private static int EndNode(HydraulicModel model, int linkID, string field)
		{
			// Looks links up under element type 21, so only link ids of that type can be passed
			// here.
			IDomainElement link = model.DomainDataSet.DomainElementManager(21).Element(linkID);
			return (int)link.DomainElementField(field, "HMIDataSetTopology").GetValue(linkID);
		}

		[Fact]
		public void FormStartsWithIconAndOnlyBrowseEnabled()
		{
			using (FormBatchLinkReverse form = new FormBatchLinkReverse())
			{
				Assert.NotNull(form.Icon);
				Assert.True(form.Controls["buttonBrowse"].Enabled);
				Assert.False(form.Controls["comboBoxSelectionSet"].Enabled);
				Assert.False(form.Controls["buttonReverse"].Enabled);

				// Cancelling the file dialog leaves Browse enabled.
				form.Show();
				// PerformClick blocks while its modal dialog is open; this timer ticks on the same
				// message loop and closes the last open form after 500 ms, which lets the click
				// return.
				Timer timer = new Timer { Interval = 500 };
				timer.Tick += (sender, e) => Application.OpenForms.Cast<Form>().Last().Close();
				timer.Start();
				((Button)form.Controls["buttonBrowse"]).PerformClick();
				timer.Dispose();
				Assert.True(form.Controls["buttonBrowse"].Enabled);
			}
		}

		[Fact]
		public void OpenListsSelectionSetLabelsAndEmptyPathFails()
		{
			// An empty path must make Open return false rather than throw.
			Assert.False(new HydraulicModel().Open(""));

			HydraulicModel model = OpenCopyOfSample(Path.GetTempFileName());
			using (Form form = new Form())
			{
				ComboBox comboBox = new ComboBox();
				form.Controls.Add(comboBox);
				model.LoadSelectionSet(comboBox);
				Assert.Equal(new[] { "Gravity links and a manhole", "Pressure main" },
					comboBox.Items.Cast<DictionaryEntryEx>().Select(e => e.Key));
			}

			// A model with no selection sets leaves Reverse disabled.
			string path = Path.GetTempFileName();
			File.WriteAllLines(path, File.ReadAllLines("Sample.swg.mdb").Where(line => !line.StartsWith("set ")));
			using (FormBatchLinkReverse form = new FormBatchLinkReverse())
			{
				// Sets the private path and calls the private OpenModel through reflection, which
				// skips the file dialog; the combo box is enabled even though it has no entries.
				typeof(FormBatchLinkReverse).GetField("modelFilePath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, path);
				typeof(FormBatchLinkReverse).GetMethod("OpenModel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
				Assert.True(form.Controls["comboBoxSelectionSet"].Enabled);
				Assert.False(form.Controls["buttonReverse"].Enabled);
			}
		}

		[Fact]
		public void ReverseSwapsLinksSkipsNodesAndIsSavedOnClose()
		{
			string path = Path.GetTempFileName();
			HydraulicModel model = OpenCopyOfSample(path);
			ProgressBar progressBar = new ProgressBar();

			// The set has three elements, and the progress bar counts every one of them, the
			// skipped manhole included, so both Maximum and Value end at 3.
			Assert.True(model.ReverseLinkDirection(SelectionSet(model, "Gravity links and a manhole"), progressBar));
			Assert.Equal(3, progressBar.Maximum);
			Assert.Equal(3, progressBar.Value);
			// Close writes the model back to the file, so the reopened model reads the reversed
			// end nodes from disk.
			model.DataSource.Close();

			HydraulicModel reopened = new HydraulicModel();
			Assert.True(reopened.Open(path));
			// Expects start and stop node pairs (2,1), (3,2) and (4,3) for links 10, 11 and 12.
			Assert.Equal(new[] { 2, 1, 3, 2, 4, 3 }, new[] { 10, 11, 12 }.SelectMany(id => new[] {
				EndNode(reopened, id, "HMITopologyStartNodeID"), EndNode(reopened, id, "HMITopologyStopNodeID") }));
		}

		[Fact]
		public void ReverseSkipsLinearElementOfAnotherType()
		{
			HydraulicModel model = OpenCopyOfSample(Path.GetTempFileName());
			// Reversal must still return true when the set holds a linear element of a type other
			// than 21.
			Assert.True(model.ReverseLinkDirection(SelectionSet(model, "Pressure main"), new ProgressBar()));
		}
	}
}
