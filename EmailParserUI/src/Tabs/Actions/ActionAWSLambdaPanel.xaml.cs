/*
 * Edits an ActionAwsLambda: the AWS account, the function picked from those the account lists, and the script run with the fields.
 */
using EmailParserUI.ApiClient.Model.Actions;
using static EmailParserUI.ApiClient.Proxy;
using System.Windows;

namespace EmailParserUI.Tabs.Actions
{
    public partial class ActionAWSLambdaPanel : EpItemSubPanel
    {
        public ActionAWSLambdaPanel()
        {
            InitializeComponent();
        }

        private void button_list_functions_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                combobox_function_name.ItemsSource = client.ListAvailableAwsLambdaFunctions((DataContext as ActionAwsLambda).id);
                combobox_function_name.IsDropDownOpen = true;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "AWS Lambda");
            }
        }
    }
}
