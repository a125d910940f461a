using System;
using System.Windows.Forms;

namespace ToolConnect
{
    public class Graph_Theory : Form
    {
        public Form_main form;
    }
}
