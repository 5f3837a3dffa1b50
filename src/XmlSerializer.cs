/*
 * Static helpers that save an object of any type as XML at a file path and load it back using
 * System.Xml.Serialization. Serialize creates or truncates the file and returns false if
 * serialization throws. Deserialize returns default(T) when the file is missing or reading throws.
 * It reads with DTD processing prohibited and no resolver.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class XmlSerializer 
{
	public XmlSerializer ()
	{
	}
	
	
	/// <summary>
	/// Writes data as XML, replacing any existing file; returns false when serializing throws.
	/// </summary>
	public static Boolean Serialize<T>(T data, String path)
	{
	    if (!File.Exists(path))
	    {
	     	File.Create(path).Dispose();   
	    }
	    
		// The full name is needed because this class's own name hides
		// System.Xml.Serialization.XmlSerializer.
		System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));

        // The file exists by this point, so FileMode.Create truncates it to zero length before
        // writing.
        FileStream file = File.Exists(path)
                              ? new FileStream(path, FileMode.Create)
                              : File.Create(path);

        using (var stream = file)
        {             
            stream.Flush();
            
            TextWriter writer = new StreamWriter(stream);
            writer.Flush();
            if (null != serializer && null != writer)
            {
                try
                {
                    serializer.Serialize(writer, data);
                }
                catch (Exception)
                {
                    return false;
                }
                
                return true;
            }
            writer.Close();
            stream.Close();
        }
            
        return false;
	}
	
	public static T Deserialize<T>(String path)
	{
	    // A missing file gives default(T), which is null for reference types.
	    if (!File.Exists(path))
	    {
	     	return default(T);   
	    }
	    
		// Fully qualified for the same reason as in Serialize.
		System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof (T));

        FileStream file = new FileStream(path, FileMode.Open);

        using (var stream = file)
        {              
            stream.Flush();
            
            StreamReader reader = new StreamReader(stream);
            
            if (null != serializer && null != reader)
            {
                try
                { 
                    // No DTDs are processed and no resolver is set, so external entities in the
                    // file are not fetched.
                    XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    // Malformed XML or a type mismatch throws, is caught below, and ends in
                    // default(T).
                    return (T)serializer.Deserialize(XmlReader.Create(reader, settings));
                }
                catch (Exception)
                {
                }
            }
            reader.Close();
            stream.Close();
        }
        
        return default(T);
	}

}
