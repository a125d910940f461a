using System;
using System.Windows.Forms;

namespace ToolConnect
{
    public class RawData : Form
    {
        public Form_main form;
    }
}
