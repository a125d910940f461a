using System;
using System.Windows.Forms;

namespace ToolConnect
{
    public class CC_PC_frequency_Domain : Form
    {
        public Form_main form;
    }
}
