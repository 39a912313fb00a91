using System.Windows;
using System.Windows.Controls;

namespace LovciPokladu
{
    /// <summary>
    /// Interaction logic for ConnectionDialog.xaml
    /// </summary>
    public partial class ConnectionDialog : Window
    {
        public ConnectionDialog()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
#if DEBUG
            DialogResult = Communicator.Connect(Host.Text, int.Parse(Port.Text));
            Close();
#else
            try
            {
                DialogResult = Communicator.Connect(Host.Text, int.Parse(Port.Text));
                Close();
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("Parametry pro spojení jsou špatně.");
            }
#endif
            
        }
    }
}
