/*
 * Defines a sub-panel that does nothing besides loading its markup layout.
 */
namespace EmailParserUI.Actions
{
	using EmailParserUI.CommonControls;

	/// <summary>
	/// Interaction logic for ActionMoveEmailPanel.xaml
	/// </summary>
	public partial class ActionMoveEmailPanel : EpItemSubPanel
	{
		public ActionMoveEmailPanel()
		{
			// Builds the element tree declared in the paired XAML.
			this.InitializeComponent();
		}
	}
}
