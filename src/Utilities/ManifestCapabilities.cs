/*
 * Reads the installed package manifest to check for the internet-client capability and for a
 * content URI include rule matching the SDK host pattern, storing what it finds in static flags.
 * ValidateCapabilitiesAsync runs that read once on the thread pool, throws when the internet
 * capability is missing, and otherwise marks validation done; either way it signals an event.
 * WaitProcess blocks its callers on that event, so it returns once a validation has ended.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Windows.Data.Xml.Dom;
using Windows.Storage;
using System.Globalization;
using Windows.ApplicationModel.Background;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// Reads the current manifest to look for capabilities. 
    /// </summary>
    internal class ManifestCapabilities
    {
        // InternetCapability
        private static string CapInternet = "internetClient";
        // ContactsSupport
        private static string CapContacts = "contacts";
        // EmailSupport
        private static string CapAppointments = "appointments";

        /// <summary>
        /// Compared with each rule's Match attribute after lowercasing, so the match must be exact
        /// apart from letter case.
        /// </summary>
        private static string SeldaLorRuleUrl = "https://*.sdkhost.example";

        private static bool _Internet = false;
        private static bool _Contacts = false;
        private static bool _Appointments = false;

        private static bool _RuleUrl = false;

        private static bool _CapabilitiesAreValidated = false;
        /// <summary>
        /// Starts unset and is set when a validation ends, passed or not; being manual-reset, it
        /// then releases every current and later waiter.
        /// </summary>
        private static ManualResetEvent syncEvent = new ManualResetEvent(false);

        private ManifestCapabilities()
        {
        }

        /// <summary>
        /// Including the Internet the client access permission.
        /// </summary>
        private static bool Internet
        {
            get
            {
                return _Internet;
            }
        }

        /// <summary>
        /// Read or write contact information.
        /// </summary>
        private static bool Contacts
        {
            get
            {
                return _Contacts;
            }
        }

        /// <summary>
        /// Calendar information.
        /// </summary>
        private static bool Appointments
        {
            get
            {
                return _Appointments;
            }
        }

        /// <summary>
        /// Whether the manifest includes the SDK content URI rule.
        /// </summary>
        private static bool RuleUrl
        {
            get
            {
                return _RuleUrl;
            }
        }

        /// <summary>
        /// It is asynchronous to read manifest.
        /// </summary>
        /// <returns>Asynchronous task.</returns>
        private static Task ReadManifestAsync()
        {
            return Task.Run(async () =>
            {
                // Loads AppxManifest.xml from the install folder into a Windows.Data.Xml.Dom
                // document for the namespace-aware queries below.
                StorageFile file = await Windows.ApplicationModel.Package.Current.InstalledLocation.GetFileAsync("AppxManifest.xml");
                string xmlString = await FileIO.ReadTextAsync(file);
                XmlDocument document = new XmlDocument();
                document.LoadXml(xmlString);
                // Each prefixed XPath needs its namespace declaration passed with the query,
                // foundation for m: and uap for uap:.
                string nameSpace = "xmlns:m='http://schemas.microsoft.com/appx/manifest/foundation/windows10'";
                string nameSpace2 = "xmlns:uap='http://schemas.microsoft.com/appx/manifest/uap/windows10'";

                // Only the first Application element is examined; if the Applications/Application
                // path is absent, the chained call throws, the task faults and the caller's catch
                // leaves every flag false.
                IXmlNode rulesNode = document.DocumentElement.SelectSingleNodeNS("m:Applications/m:Application", nameSpace).SelectSingleNodeNS("uap:ApplicationContentUriRules", nameSpace2);
                if (rulesNode != null)
                {
                    foreach (IXmlNode node in rulesNode.SelectNodesNS("uap:Rule", nameSpace2))
                    {
                        var matchText = node.Attributes.GetNamedItem("Match").InnerText;
                        var typeText = node.Attributes.GetNamedItem("Type").InnerText;
                        // Type must equal "include" exactly, while Match is lowercased first; the
                        // first matching rule sets the flag and ends the loop.
                        if (matchText.ToLower()==SeldaLorRuleUrl && typeText.Equals("include"))
                        {
                            _RuleUrl = true;
                            break;
                        }
                    }
                }

                IXmlNode capNode = document.DocumentElement.SelectSingleNodeNS("m:Capabilities", nameSpace);
                if (capNode != null)
                {
                    foreach (IXmlNode node in capNode.SelectNodesNS("m:Capability", nameSpace))
                    {
                        // Stops at the first Capability whose Name equals the internet-client
                        // value; other capabilities are not recorded.
                        if (node.Attributes.GetNamedItem("Name").InnerText.Equals(CapInternet))
                        {
                            _Internet = true;
                            break;
                        }
                        
                    }
                    
                }
            });
        }

        /// <summary>
        /// This thread waits until the readiness done.
        /// </summary>
        internal static void WaitProcess()
        {
            syncEvent.WaitOne();
        }

        /// <summary>
        /// Start minimal check to see if all capabilities are present.
        /// </summary>
        /// <returns>Asynchronous task.</returns>
        internal static Task ValidateCapabilitiesAsync()
        {
            return Task.Run(() =>
            {
                if (_CapabilitiesAreValidated)
                {
                    return;
                }

                Exception readError = null;
                try
                {
                    // Blocks this pool thread until the manifest read finishes; a read or parse
                    // failure is kept for the error below, which sees whatever flags were set
                    // before it failed.
                    ReadManifestAsync().Wait();
                } 
                catch (Exception ex) { readError = ex; }

                string notFounds = "";
                // The internet capability is the only one checked; its absence leads to the
                // exception below, which faults the returned task.
                if (!Internet)
                {
                    notFounds += "Internet (Client)";
                }

                if (!string.IsNullOrWhiteSpace(notFounds))
                {
                    syncEvent.Set();
                    throw new Exception("Required capabilities are missing from manifest (Package.appxmanifest): " + notFounds, readError);
                }

                // Reached only when the check passes; later calls return at the top without
                // reading the manifest again.
                _CapabilitiesAreValidated = true;
                syncEvent.Set();
            });
        }
    }
}
