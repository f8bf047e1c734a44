using System;
using System.ComponentModel;
using System.ServiceProcess;
using TtcCommon;
using WelterixCommon;

namespace TorraVex
{
    public class TorraVex : ServiceBase
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();          
        }

        public TorraVex()
        {
            InitializeComponent();
            ServiceName = "HdetSvc";
        }

        internal void _Start()
        {
            Logger.Log("OnStart");

            Logger.Log("Started");
        }

        protected override void OnStart(string[] args)
        {
            _Start();
        }

        /// <summary>
        /// Stopping sends the same driver command as shutdown.
        /// </summary>
        protected override void OnStop()
        {
            Logger.Log("OnStop");
            OnShutdown();
            Logger.Log("Stopped");
        }

        /// <summary>
        /// ServiceBase calls this at system shutdown only when CanShutdown is true. Driver errors
        /// are swallowed so stopping still logs "Stopped".
        /// </summary>
        protected override void OnShutdown()
        {
            try
            {
                Driver.Instance.ExecCommand(2u);
            }
            catch (Exception)
            {
            }
        }
    }
}
