/*
 * Loads the server config XML from the production or testing path and returns the trimmed text of
 * the root's "server" child. Any failure, including a missing node, is reported through both
 * callbacks and returns an empty string.
 */
using System;
using System.Xml;

public class XMLData
{
    private XmlDocument document;
    private XmlNode root;
    private Action<string> onError;
    private Action<string> onMessage;

    public XMLData(Action<string> onMessage, Action<string> onError)
    {
        this.onError = onError;
        this.onMessage = onMessage;
    }

    public string GetServerConfig()
    {
        try
        {
            document = new XmlDocument();
            // A null resolver keeps XmlDocument from fetching external DTDs or entities while
            // loading.
            document.XmlResolver = null;

            if (Global.Production)
            {
                document.Load(Global.ConfigProduction + Global.ConfigXML);
            }
            else
            {
                document.Load(Global.ConfigTesting + Global.ConfigXML);
            }

            root = document.DocumentElement;
            return root.SelectSingleNode("server").InnerText.Trim();
        }
        catch (Exception ex)
        {
            onError(ex.ToString());
            onMessage("XML Config Node error. " + ex.ToString());
            return "";
        }
    }
}
