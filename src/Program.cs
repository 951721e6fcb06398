/*
 * Starts the Windows Forms message loop with the main form on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace MMLPyuta
{
    static class Program
    {
        /// <summary>アプリケーションのメイン エントリ ポイントです。</summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new FormMain());
        }
    }
}
