/*
 * Answers whether a model name appears as the name attribute of a model element in an XML list,
 * through one shared instance. GetInstance builds that instance on first use by loading
 * Conf/DAModelListSupport.xml from the assembly's folder, while Init(XDocument) replaces it with
 * one wrapping a supplied document. Calling Init(XDocument) first makes later GetInstance calls
 * return that document's instance.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SyreVo.Worker.Discovery.Service
{
    public class DAModelHandler
    {
        private static readonly string MODEL_GROUPS_FILE_NAME = Path.Combine("Conf", "DAModelListSupport.xml");
        private const string MODEL_ELEMENT_NAME = "model";
        private const string MODEL_NAME_ATTRIBUTE = "name";
        /// <summary>
        /// Shared instance, null until GetInstance or Init(XDocument) assigns it.
        /// </summary>
        private static DAModelHandler Instance;
        private XDocument _document;
        private System.Collections.Generic.List<string> _models;

        private DAModelHandler()
        {
            _models = new System.Collections.Generic.List<string>();
            Init();
        }
        /// <summary>
        /// Skips all file access, so the instance answers from the supplied document alone.
        /// </summary>
        private DAModelHandler(XDocument document)
        {
            _models = new System.Collections.Generic.List<string>();
            _document = document;
        }

        public static DAModelHandler GetInstance()
        {
            if (Instance == null)
            {
                Instance = new DAModelHandler();
            }
            return Instance;
        }
        public static void Init(XDocument document)
        {
            Instance = new DAModelHandler(document);
        }
        private void Init()
        {
            // Locate the XML file being in the same folder as this assembly
            if (!LoadXMLDocument(MODEL_GROUPS_FILE_NAME, out _document))
            {
               throw new FileLoadException("Cannot load file " + MODEL_GROUPS_FILE_NAME);
            }
        }
        private bool LoadXMLDocument(string relativePath, out XDocument document)
        {
            bool success = false;

            try
            {
                // Resolves against the assembly's directory, not the working directory, so for an
                // assembly in folder A the file read is A/Conf/DAModelListSupport.xml.
                using (FileStream fStream = File.OpenRead(Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), relativePath)))
                {
                    using (StreamReader sr = new StreamReader(fStream))
                    {
                        string s = sr.ReadToEnd();
                        document = XDocument.Parse(s);
                        success = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return success;
        }

        public bool IsModelSupportsDA(string modelName)
        {
            try
            {
                if (!_models.Contains(modelName))
                {
                    // Searches model elements at any depth; the string cast yields null for a
                    // missing name attribute, so such elements never match, and the comparison is
                    // case-sensitive.
                    XElement xElement = _document.Descendants(MODEL_ELEMENT_NAME)
                        .FirstOrDefault(e => (string)e.Attribute(MODEL_NAME_ATTRIBUTE) == modelName);
                    if (xElement != null)
                    {
                        return true;
                    }

                    return false;
                }
            }
            catch
            {
                // Any exception during lookup, such as a null document from Init(null), is
                // reported as unsupported instead of propagating.
                return false;
            }
            return false;
        }
    }
}
