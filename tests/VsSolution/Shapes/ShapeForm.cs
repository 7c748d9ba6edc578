/*
 * A Windows Forms form whose constructor only calls InitializeComponent.
 */
using System.Windows.Forms;

namespace Shapes
{
    public partial class ShapeForm : Form
    {
        public ShapeForm()
        {
            InitializeComponent();
        }
    }
}
