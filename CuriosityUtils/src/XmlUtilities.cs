/*
 * Helpers for building, reading, printing, saving, serializing and deserializing System.Xml
 * elements, reached through one shared instance from getInstance. The reading methods fall back to
 * defaults instead of throwing: getIntAttribute returns 0, getValue an empty string, and both
 * deserialize overloads null. serialize goes through serializeToDoc, which renders the object to
 * text and reparses it. It then either saves that document or grafts its root into an existing
 * element.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;

using com.ixteRio.utils;
using com.ixteRio.utils.logging;

namespace com.ixteRio.utils
{	
    public class XmlUtilities
    {        
		private static Logger log = LogManager.GetLogger(typeof(XmlUtilities).FullName);
        
        private static XmlUtilities theUtilities = null;
        
        /// <summary>
        /// Maps each entity to the character it stands for; both &amp;apos; and &amp;#39; give an
        /// apostrophe.
        /// </summary>
        System.Collections.Hashtable xmlEntities = new System.Collections.Hashtable();
        
        public XmlUtilities()
        {            
             xmlEntities["&lt;"  ] = "<";
             xmlEntities["&gt;"  ] = ">"; 
             xmlEntities["&amp;" ] = "&";
             xmlEntities["&apos;"] = "'";
             xmlEntities["&#39;" ] = "'";
             xmlEntities["&quot;"] = "\""; 
        }
        
        public static XmlUtilities getInstance()
        {
            lock(typeof(XmlUtilities))
            {
		    	if(theUtilities == null)
		        {
		        	theUtilities = new XmlUtilities();
		        }
        	}
        	
        	return theUtilities;
        }
	    
	    /**
	     * Creates a child element for the given parent element
	     */
	    public XmlElement createChild(String childName, XmlElement itsParent)
	    {
	    	XmlElement newChild = itsParent.OwnerDocument.CreateElement(childName);
	    	itsParent.AppendChild(newChild);
	    	return newChild;
	    }
	    
	    /**
	     * Restores the meaning of special characters transformed into xml entities.
	     */
	    public String decodeXML(String anXmlEncodedString)
	    {
	    	// A null argument throws NullReferenceException at the first Replace. Example: "a &lt;
	    	// b &quot;c&quot;" becomes a < b "c".
	    	String result = anXmlEncodedString;
			// "&amp;" is decoded last, so a string such as "&amp;lt;" decodes to "&lt;" whatever
			// the Hashtable's key order.
			foreach(String encoded in xmlEntities.Keys)
				if(!"&amp;".Equals(encoded))
					result = result.Replace(encoded, (String) xmlEntities[encoded]);
			return result.Replace("&amp;", (String) xmlEntities["&amp;"]);
	    }
	    
	    /**
	     * Returns a string containing the given element,
	     * formatted for reading.
	     */
	    public String print(XmlElement targetElement)
		{
			System.IO.StringWriter sw = new System.IO.StringWriter(); 
			// Writing an element rather than a document emits no XML declaration; w.Close() must
			// come before sw.ToString() so buffered output reaches sw.
			XmlTextWriter w = new XmlTextWriter(sw); 
		    w.Formatting = Formatting.Indented;
		    targetElement.WriteTo(w);
		    w.Close();
		    return sw.ToString();
		}
	    
	    /**
	     * Saves (i.e. exports) the give xml structure to the specified file
	     * as a formatted xml document.
	     */
	    public void save(String targetFile, XmlDocument theXml)
		{
			// Writes UTF-8 to the file, replacing any existing content; exceptions propagate to
			// the caller once the file is closed.
			XmlTextWriter w = new System.Xml.XmlTextWriter(targetFile, Encoding.UTF8);
			try
			{
				w.Formatting = Formatting.Indented;
				theXml.WriteTo(w);
			}
			finally
			{
				w.Close();
			}
		}
	    
	    public int getIntAttribute(XmlElement anElement, String itsAttribute)
	    {
	    	// GetAttribute returns an empty string for a missing attribute, which Convert.ToInt32
	    	// rejects. Missing, non-numeric or out-of-range values therefore all give 0, while
	    	// "42" gives 42.
	    	int result = 0;
	    	if(anElement != null && itsAttribute != null)
	    	{
	    		try
	    		{
	    			result = Convert.ToInt32(anElement.GetAttribute(itsAttribute));
	    		}
	    		catch(Exception exp)
	    		{
	    		}
	    	}
	    	return result;
	    }
	    
	    
	    public void setValue(XmlElement parent, String childName, String itsValue)
	    {
	    	// The name is trimmed first, and a null or blank name adds nothing. Each call appends
	    	// a new element, so repeating a name creates siblings rather than replacing the first
	    	// one.
	    	if(parent != null
	    	&& childName != null && (childName = childName.Trim()).Length > 0)
	    	{
	    		try
	    		{
	    			XmlElement newElm = parent.OwnerDocument.CreateElement(childName);
	  				parent.AppendChild(newElm);
			    	newElm.InnerText = itsValue;
			    }
	    		catch(Exception exp)
	    		{
	    			LoggerUtil.printError(exp, log);
	    		}
	    	}
	    }
	    
	    public String getValue(XmlElement parent, String childName)
	    {
	    	String result = "";
	    	
	    	if(parent != null && childName != null)
	    	{
	    		try
	    		{
			    	// childName is an XPath expression relative to parent, so "a/b" reaches a
			    	// grandchild. Only the first match counts, and a match that is not an element,
			    	// such as "@id", yields an empty string.
			    	XmlElement itsNode = parent.SelectSingleNode(childName) as XmlElement;
			    	if(itsNode != null)
			    	{
						result = itsNode.InnerText;
				    	if(result != null)
				    		result = result.Trim(); 
						else
				    		result = ""; 
				    }
			    }
	    		catch(Exception exp)
	    		{
	    			LoggerUtil.printError(exp, log);
	    			result = "";
	    		}
	    	}
	    	return result;
	    }
	    
	    public Object deserialize(System.IO.FileInfo aSerializedObject, Type itsType)
		{
			Object result = null;
			
			Stream s = null;
			try
			{
				// A null FileInfo, a missing file or XML that does not fit itsType all end in the
				// catch. It writes to the console rather than the logger, and the method then
				// returns null.
				s = aSerializedObject.OpenRead();
				System.Xml.Serialization.XmlSerializer theSerializer = new System.Xml.Serialization.XmlSerializer(itsType);
				result = theSerializer.Deserialize(s);
			}
			catch(Exception exc)
			{
				Console.WriteLine(exc);
			}
			finally
			{
				FileUtilities.getInstance().closeStream(s);
			}
			
			return result;
		}
	    
	    public Object deserialize(XmlElement aSerializedObject, Type itsType)
		{
	    	Object result = null;
			if(aSerializedObject != null)
			{
		    	log.Debug("Deserializing object of type: " + itsType);
				// The serializer is built outside the try, so a type it cannot handle throws to
				// the caller.
				System.Xml.Serialization.XmlSerializer theSerializer = new System.Xml.Serialization.XmlSerializer(itsType);
				System.Xml.XmlReader itsReader = System.Xml.XmlReader.Create(new XmlNodeReader(aSerializedObject), new XmlReaderSettings());
				try
				{
					result = theSerializer.Deserialize(itsReader);
				}
				catch(Exception exc)
				{
					LoggerUtil.printError(exc, log);
				}
			}
			else
		    		log.Debug("Nothing to deserialze.");
			return result;
		}
		
		private XmlDocument serializeToDoc(Object anObject, bool omitXmlDeclaration)
		{
			System.Xml.Serialization.XmlSerializer theSerializer = new System.Xml.Serialization.XmlSerializer(anObject.GetType());
			System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
			settings.OmitXmlDeclaration = omitXmlDeclaration;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(sb, settings);
			theSerializer.Serialize(writer, anObject);

			XmlDocument theXmlDoc = new XmlDocument();
			theXmlDoc.LoadXml(sb.ToString());
			// Drops the xsi and xsd namespace declarations that XmlSerializer puts on the root
			// element.
			theXmlDoc.DocumentElement.RemoveAttribute("xmlns:xsi");
			theXmlDoc.DocumentElement.RemoveAttribute("xmlns:xsd");
			return theXmlDoc;
		}
		
		public void serialize(Object anObject, System.IO.FileInfo targetFile)
		{
	    	// targetFile.FullName is read before the try, so a null targetFile throws to the
	    	// caller.
	    	log.Debug("Serializing to file '" + targetFile.FullName + "' object: " + anObject);
			try
			{
				XmlDocument theXmlDoc = serializeToDoc(anObject, false);
				theXmlDoc.Save(targetFile.FullName);
			}
			catch(Exception exc)
			{
				LoggerUtil.printError(exc, log);
			}
		}
		
		public void serialize(Object anObject, ref XmlElement itsContainer)
		{
	    	log.Debug("Serializing to a container object: " + anObject);
			try
			{
				XmlDocument theXmlDoc = serializeToDoc(anObject, true);
				// ImportNode copies the root into the container's own document, since a node from
				// another document cannot be appended directly.
				itsContainer.AppendChild(itsContainer.OwnerDocument.ImportNode(theXmlDoc.DocumentElement, true));
			}
			catch(Exception exc)
			{
				LoggerUtil.printError(exc, log);
			}
		}
    }
}
