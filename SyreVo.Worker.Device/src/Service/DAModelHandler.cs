/*
 * Answers whether a device model is listed in an XML file. The file is loaded once, when the
 * shared instance is first requested, and its model elements are searched on each query. The file
 * path is resolved under a Conf folder beside the assembly that contains the handler. If loading
 * fails, the first GetInstance call throws, no instance is stored, and the next call tries the
 * load again.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

#endregion

namespace SyreVo.Worker.Device.Service
{
    public class DAModelHandler
    {
        #region Private Static Variables

        /// <summary>
        /// Joined to the assembly's directory in LoadXMLDocument, so an assembly in /app reads
        /// /app/Conf/DAModelListSupport.xml where the separator is "/".
        /// </summary>
        private static readonly string MODEL_GROUPS_FILE_NAME = Path.Combine("Conf", "DAModelListSupport.xml");
        /// <summary>
        /// Assigned only by GetInstance, and stays null if the constructor throws.
        /// </summary>
        private static DAModelHandler Instance;

        #endregion

        #region Private Variables

        private List<string> _models;
        /// <summary>
        /// The parsed file, kept for the instance's lifetime and searched by IsModelSupportsDA.
        /// </summary>
        private XDocument _document;
        #endregion

        #region Ctor

        private DAModelHandler()
        {
            _models = new List<string>();
            Init();
        }

        #endregion

        #region Public Methods

        public static DAModelHandler GetInstance()
        {
            if (Instance == null)
            {
                Instance = new DAModelHandler();
            }
            return Instance;
        }
        #endregion

        #region Private Methods

        private void Init()
        {
            // LoadXMLDocument returns true whenever it returns normally, so read and parse
            // failures propagate as their own exceptions instead of this FileLoadException.
            if (!LoadXMLDocument(MODEL_GROUPS_FILE_NAME, out _document))
            {
                throw new FileLoadException(string.Concat("Cannot load file ", MODEL_GROUPS_FILE_NAME));
            }
        }

        private bool LoadXMLDocument(string relativePath, out XDocument document)
        {
            var rs = false;
            try
            {
                // The whole file is read into a string before parsing.
                using (var fs = File.OpenRead(Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), relativePath)))
                {
                    using (var sr = new StreamReader(fs))
                    {
                        string xmlString = sr.ReadToEnd();
                        document = XDocument.Parse(xmlString);
                        rs = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return rs;
        }

        #endregion

        /// <summary>
        /// A null modelName is compared as an empty string, so it matches only a model element
        /// whose name attribute is empty; an element with no name attribute casts to null and never
        /// matches.
        /// </summary>
        public bool IsModelSupportsDA(string modelName)
        {
            try
            {
                if (!_models.Contains(modelName))
                {
                    // Matches a model element at any depth whose name attribute equals the input
                    // exactly and case-sensitively.
                    var findModelElement = _document.Descendants("model")
                        .FirstOrDefault(e => (string)e.Attribute("name") == (modelName ?? string.Empty));

                    if (findModelElement != null)
                    {
                        return true;
                    }

                    return false;
                }
            }
            catch
            {
                // Any lookup error reports the model as unsupported.
                return false;
            }
            return false;
        }
    }
}
