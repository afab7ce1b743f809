/*
 * Starts the application by running the frmDictaphone form's message loop.
 */
using System;
using System.Windows.Forms;

namespace DalveRix
{
    static class Program
    {
        [MTAThread]
        static void Main()
        {
            Application.Run(new frmDictaphone());
        }
    }
}
