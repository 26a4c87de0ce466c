/*
 * Scans the root's child entries of a local XML file for one whose first attribute equals the ad
 * id, and returns an image ad typed from that entry's first child element, paired with a null
 * error.
 */
namespace SeldaLor.Advertising
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    public class TestXmlManager
    {
        public static KeyValuePair<Advertisement, AdErrorArgs> GetAdFromXml(string adid)
        {
            // Created before the try, so any failure still returns this ad with whatever Type was
            // set so far.
            ImageAd ad = new ImageAd();
            try
            {
                XElement rootElement = XDocument.Load("xml/Temp.xml").Root;
                foreach (XElement node in rootElement.Elements())
                {
                    // There is no break, so when several entries match, the last one read sets
                    // Type. An entry without attributes throws and ends the scan.
                    if (node.FirstAttribute.Value == adid)
                    {
                        // If the first child node is text and not an element, element is null and the
                        // next line throws.
                        XElement element = node.FirstNode as XElement;
                        ad.Type = Convert.ToInt32(element.Value);
                    }
                }
            }
            catch (Exception) { }
            return new KeyValuePair<Advertisement, AdErrorArgs>(ad, null);
        }
    }
}
