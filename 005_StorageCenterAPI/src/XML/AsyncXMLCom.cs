/*
 * Runs a Storage Center command that may switch to background mode, then polls the background
 * process once a second until it reports Complete or Failed, and turns the XML it stores into an
 * XMLResult. DoAsyncCommand sends the first request through NorvaNorFactory.DoSubCommandFinal.
 * With no asyncName it returns that reply as is. Otherwise it clears the StorageCenter error state
 * and passes the reply to RunAsyncCommand. It then copies the final error code and message onto
 * the StorageCenter, so the outcome can be read from either the result or systemCom.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using StorageCenterAPI.BPManager;
using StorageCenterAPI.Logging;

namespace StorageCenterAPI.XML
{
    internal class AsyncXMLCom
    {
        #region Methods

        public XMLResult DoAsyncCommand(StorageCenter systemCom, string type, Dictionary<string, string> attributes,
                                        string method, string name, string subType,
                                        string asyncName, List<XMLFilter> filter, string extraXML)
        {
            //run initial command, which puts us into background mode
            XMLResult retValue = NorvaNorFactory.DoSubCommandFinal(systemCom, type, attributes, method, name, subType, asyncName, filter, extraXML);

            if (String.IsNullOrEmpty(asyncName))
            {
                return retValue;
            }

            systemCom.ResetErrorStatus();

            retValue = RunAsyncCommand(systemCom, retValue);

            // A null here comes from RunAsyncCommand: either it was given null, the process could
            // not be refetched during polling, or its final XML could not be loaded. This sets
            // 9999 on systemCom and ApplicationSpecific on a fresh result.
            if (retValue == null)
            {
                systemCom.ErrorCode = 9999;
                systemCom.ErrorString = "XML result from Storage Center was null.";
                retValue = new XMLResult();
                retValue.ErrorCode = ErrorCode.ApplicationSpecific;
                retValue.ErrorMessage = "Error getting command results";
            }
            else
            {
                systemCom.ErrorCode = (int) retValue.ErrorCode;
                systemCom.ErrorString = retValue.ErrorMessage;
            }

            return retValue;
        }

        #endregion Methods

        #region Private Methods

        /// <summary>
        /// Returns the reply unchanged if it already carries an error, marks it with an error if no
        /// background process can be found, and otherwise waits for that process and returns a
        /// result parsed from its stored XML. It returns null when refetching keeps failing or the
        /// XML cannot be loaded.
        /// </summary>
        private XMLResult RunAsyncCommand(StorageCenter systemCom, XMLResult xmlResult)
        {
            if (xmlResult == null)
            {
                return null;
            }
            if (xmlResult.ErrorCode != ErrorCode.NoError)
            {
                return xmlResult;
            }

            // A zero or negative AsyncID means the reply names no background process; the ID is
            // appended to the existing message, e.g. "msg - Error: xmlResult.AsyncID = 0".
            if (xmlResult.AsyncID <= 0)
            {
                xmlResult.ErrorMessage = String.Format("{0} - Error: xmlResult.AsyncID = {1}",
                                                       xmlResult.ErrorMessage, xmlResult.AsyncID);
                xmlResult.ErrorCode = ErrorCode.ApplicationSpecific;
                return xmlResult;
            }

            // The first lookup uses AsyncID as an external ID. Later refreshes use the object's
            // own Index and ControllerIndex instead.
            BPManagerObject bpManagerObject = BPManagerObject.GetByExternalID(systemCom, (uint) xmlResult.AsyncID);

            if (bpManagerObject == null)
            {
                xmlResult.ErrorCode = ErrorCode.AsyncFailure;
                xmlResult.ErrorMessage = "Unable to locate background process on the Storage Center.";
                return xmlResult;
            }

            //loop until complete status from the BPManager object
            while (bpManagerObject.ProcessState != BPManagerProcessState.Complete
                   && bpManagerObject.ProcessState != BPManagerProcessState.Failed)
            {
                try
                {
                    // The outer loop has no time limit; it ends only on Complete or Failed, or
                    // when refetching fails.
                    Thread.Sleep(1000);
                }
                catch
                {
                    ;
                }

                //get a new status
                int errorCnt = 0;
                bool foundObject = false;
                // Captured before the refetch because bpManagerObject is overwritten and may
                // become null.
                uint id = bpManagerObject.Index;
                uint controllerId = bpManagerObject.ControllerIndex;
                while (!foundObject)
                {
                    bpManagerObject = BPManagerObject.Get(systemCom, controllerId, id);
                    if (bpManagerObject == null)
                    {
                        Logger.WriteWarning("Error getting backup process. {0}", systemCom.ErrorString);
                        // The post-increment allows failures at counts 0, 1 and 2; the fourth
                        // failure in a row (count 3) returns null. Retries happen with no sleep
                        // between them.
                        if (errorCnt++ >= 3)
                            return null;
                    }
                    else foundObject = true;
                }
            }

            //send back the xml response from the object.
            var result = bpManagerObject.AsyncXml;

            //the result is returned as a fully defined xml response.  Only need to take the inner xml and turn it into
            //a proper XMLResult object
            try
            {
                // Both Complete and Failed reach this point, so a failed process still yields its
                // stored XML. The XmlResolver is null, so external references in that XML are not
                // resolved.
                return new XMLResult(new System.Xml.XmlDocument() {XmlResolver = null, InnerXml = result});
            }
            catch
            {
                // Any exception from loading the XML or building the result gives null, which
                // DoAsyncCommand reports as error 9999.
                xmlResult = null;
            }

            return xmlResult;
        }

        #endregion Private Methods
    }
}
