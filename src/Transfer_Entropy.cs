using System;
using System.Windows.Forms;

namespace ToolConnect
{
    public class Transfer_Entropy : Form
    {
        public Form_main form;
    }
}
