using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using ReplayManagerAPI.Server;


namespace ReplayManagerExplorer.Extensions.Common
{
    class ExposeValidateTree : TreeListOperation, IDisposable
    {
        // Test that all Host, Datacenter, and DatastoreName values are valid
        // note you can't mix and match Datastore, Host and Datacenter from different datacenters.
        // i.e. ...\//Datacenter1/Host1/Datastore1 -> ...\//Datacenter1/Host1/Datastore1

        #region Private Fields
        private TreeList restoreTreeList;
        private List<RMVMwareDataStoreInfo> validDataStores;
        private List<RMVMwareHostInfo> datastoreHosts;
        private ComboBoxItemCollection cbDataCenters;
        #endregion





        #region Public Methods
        #region IDisposable Methods
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (restoreTreeList != null)
                {
                    restoreTreeList = null;
                }
            }
        }
        ~ExposeValidateTree()
        {
            Dispose(false);
        }
        #endregion



        /// <summary>
        /// The lists are kept by reference, so each check reads their contents as they are when
        /// Execute runs.
        /// </summary>
        public ExposeValidateTree(TreeList tl, List<RMVMwareDataStoreInfo> dsInfo, List<RMVMwareHostInfo> hInfo, ComboBoxItemCollection dcInfo)
        {
            cbDataCenters = dcInfo;
            validDataStores = dsInfo;
            datastoreHosts = hInfo;
            restoreTreeList = tl;
        }

        public override void Execute(TreeListNode node)
        {
            string DCName = string.Empty;
            string HostName = string.Empty;
            string DsName = string.Empty;

            string error = "";

            // Missing cells become empty strings, so the checks below can test Length without null
            // checks.
            if (node.GetValue("DataCenter") != null)
            {
                DCName = node.GetValue("DataCenter").ToString();
            }
            if (node.GetValue("Host") != null)
            {
                HostName = node.GetValue("Host").ToString();
            }
            if (node.GetValue("DataStoreName") != null)
            {
                DsName = node.GetValue("DataStoreName").ToString();
            }
            // SetColumnError applies to the focused node, so focusing this node first puts the
            // three column errors below on its cells.
            restoreTreeList.FocusedNode = node;
            //Validate Host.  This needs to be done first because the Host validation will set all datacenters on the host as not invalid, and it we do 3 before 2, its value will set incorrect datacenter column values to valid.
            if (isHostNameValid(DCName,HostName) ==  false)
            {
                error = "Invalid Host.  Please select an existing host name for the selected Datacenter.";
            }
            else 
            {
                error = "";
            }
            // Each check writes an empty message when valid, which clears an error left on the
            // column by an earlier pass.
            restoreTreeList.SetColumnError(restoreTreeList.Columns[2], error);



            // Validate DataCenter
            if (isDataCenterNameValid(DCName) == false)
            {
                error = "Invalid Datacenter.  Please select an existing Datacenter.";
            }
            else
            {
                error = "";
            }
            restoreTreeList.SetColumnError(restoreTreeList.Columns[1], error);


            // Validate Datastore
            if (isDatastoreNameValid(DCName, HostName, DsName) == false)
            {
                // State the obvious in the error message
                if(DsName.Length == 0){
                    error = "Invalid Datastore name.  Please enter a value for the Exposed Datastore name.";    
                }else{
                    error = string.Format("Invalid Datastore name.  [{0}] has already been defined for this datacenter.  Please choose a unique exposed name.",DsName);
                }
            }
            else
            {
                error = "";
            }
            restoreTreeList.SetColumnError(restoreTreeList.Columns[3], error);
        }

        /// <summary>
        /// If there is no validation errors for the exposure info, continue to the expose operation.
        /// </summary>
        public override bool CanContinueIteration(TreeListNode node)
        {
            // Any column error set by Execute stops the walk, so only one failing node is shown at
            // a time.
            if (restoreTreeList.HasColumnErrors == true)
            {
                return false;
            }
            return base.CanContinueIteration(node);

        }
        #endregion



        #region Private Methods
        /// <summary>
        /// Test that the person has entered a datastore name that is not already defined on the datacenter
        /// </summary>
        private bool isDatastoreNameValid(string dcname, string hostname, string dsname)
        {
            // An empty datastore or datacenter name is rejected outright.
            if (dsname.Length == 0 || dcname.Length == 0)
            {
                return false;
            }
            // A name is taken when a known datastore in the same datacenter already has it. The
            // datastore name is compared ignoring case and the datacenter exactly. For example,
            // "ds1" clashes with "DS1" in the same datacenter.
            List<string> validDsNames =  validDataStores.Where((ds) => { return (string.Equals(ds.DatastoreName, dsname, StringComparison.InvariantCultureIgnoreCase) && ds.DataCenter == dcname); }).Select((h) => { return h.DatastoreName; }).ToList<string>();

            if (validDsNames.Count > 0)
            {
                return false;
            }
            return true;
        }

        
        /// <summary>
        /// Test that the person is using a hostname that is valid for the datacenter. I.e. VCenter.Test == ESX01
        /// </summary>
        private bool isHostNameValid(string dcname, string hostname)
        {
            // The host must exactly match a known host, and the datacenter must match ignoring
            // case. For example, "ESX01" passes under "vcenter.test" only if the list holds that
            // host for that datacenter.
            if (hostname.Length == 0 || dcname.Length == 0)
            {
                return false;
            }
            List<string> validHostNames = datastoreHosts.Where((ds) => { return (string.Equals(ds.DataCenter, dcname, StringComparison.InvariantCultureIgnoreCase) && ds.HostName == hostname); }).Select((h) => { return h.HostName; }).ToList<string>();

            if (validHostNames.Count > 0)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Test that the person hasn't typed in an invalid Datacenter
        /// </summary>
        private bool isDataCenterNameValid(string dcname)
        {
            // An empty datacenter name fails without consulting the combo box items.
            if (dcname.Length > 0)
            {
                if (cbDataCenters.Contains(dcname))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
