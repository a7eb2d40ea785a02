/*
 * Extends Dictionary with two round-trip formats for its contents. Binary serialization stores an
 * ItemCount followed by each pair under Item0, Item1 and so on, and the protected constructor
 * reads them back in that order. XML serialization writes each pair as an Entry holding Key and
 * Value elements, each filled by an XmlSerializer for TKey or TVal that is fetched lazily from
 * XmlSerializerManager and kept for later calls. Neither format records the comparer.
 */
namespace Zenvivia.Printing
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;
    
    [Serializable]
    public class SerializableDictionary<TKey, TVal> : Dictionary<TKey, TVal>, IXmlSerializable, ISerializable {

        public SerializableDictionary() {}
        public SerializableDictionary(IDictionary<TKey, TVal> dictionary) : base(dictionary) {}
        public SerializableDictionary(IEqualityComparer<TKey> comparer) : base(comparer) {}
        public SerializableDictionary(int capacity) : base(capacity) {}
        public SerializableDictionary(IDictionary<TKey, TVal> dictionary, IEqualityComparer<TKey> comparer) : base(dictionary, comparer) {}
        public SerializableDictionary(int capacity, IEqualityComparer<TKey> comparer) : base(capacity, comparer) {}
        /// <summary>
        /// Rebuilds from the form written by GetObjectData: with ItemCount 2 it reads Item0 and
        /// Item1 and adds each, so a repeated key makes Add throw. The base dictionary uses the
        /// default comparer.
        /// </summary>
        protected SerializableDictionary(SerializationInfo info, StreamingContext context)
        {
            int itemCount = info.GetInt32("ItemCount");
            for (int i = 0; i < itemCount; i++)
            {
                KeyValuePair<TKey, TVal> kvp = (KeyValuePair<TKey, TVal>)info.GetValue($"Item{i}", typeof(KeyValuePair<TKey, TVal>));
                Add(kvp.Key, kvp.Value);
            }
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The count goes first so the constructor knows how many ItemN values to read; indexes
            // follow enumeration order.
            info.AddValue("ItemCount", this.Count);
            int itemIdx = 0;
            foreach (KeyValuePair<TKey, TVal> kvp in this)
            {
                info.AddValue($"Item{itemIdx}", kvp, typeof(KeyValuePair<TKey, TVal>));
                itemIdx++;
            }
        }

        #region IXmlSerializable Members
        /// <summary>
        /// Writes only the entries; the enclosing element for the dictionary is written by the
        /// caller, so an empty dictionary gives an empty wrapper.
        /// </summary>
        public void WriteXml(XmlWriter writer) {
            // There is no need to write out the comparer, as it should be set 
            // at compile time with a specific type. 
            foreach ( KeyValuePair<TKey, TVal> kvp in this ) {
                writer.WriteStartElement( "Entry" );

                writer.WriteStartElement( "Key" );
                this.KeySerializer.Serialize( writer, kvp.Key );
                writer.WriteEndElement();
                writer.WriteStartElement( "Value" );
                this.ValueSerializer.Serialize( writer, kvp.Value );
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }

        public void ReadXml( XmlReader reader ) {
            // A self-closing wrapper holds no entries, so only the wrapper itself is consumed.
            if(reader.IsEmptyElement) {
                reader.Read();
                return;
            }
            // Moves past the wrapper's start tag to the first entry; hitting the end of input
            // instead raises an XmlException.
            if ( !reader.Read() ) {
                throw new XmlException( "Error in Deserialization of Dictionary" );
            }
            // Note: Comparer is not serialized, so the dictionary is rebuilt
            //       with the default comparer for TKey.
            while ( reader.NodeType != System.Xml.XmlNodeType.EndElement ) {
                // Each pass expects Entry, Key and Value in that order; any other element name
                // makes ReadStartElement throw.
                reader.ReadStartElement( "Entry" );

                reader.ReadStartElement( "Key" );
                TKey k = (TKey)this.KeySerializer.Deserialize( reader );
                reader.ReadEndElement();

                reader.ReadStartElement( "Value" );
                TVal v = (TVal)this.ValueSerializer.Deserialize( reader );
                reader.ReadEndElement();

                reader.ReadEndElement();

                // Throws if the key is already present, including one read earlier from the same
                // XML.
                this.Add( k, v );

                // Skips whitespace so the loop test sees the next Entry or the wrapper's end tag.
                reader.MoveToContent();
            }
            // Consumes the wrapper's end tag, leaving the reader after the dictionary.
            reader.ReadEndElement();
        }

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema() {
            // No schema is supplied.
            return null;
        }
        #endregion

        /// <summary>
        /// Looked up on the first XML read or write and then reused from valueSerializer.
        /// </summary>
        protected XmlSerializer ValueSerializer {
            get {
                if(this.valueSerializer == null) {
                    this.valueSerializer = XmlSerializerManager.Serializer( typeof(TVal) );
                }
                return this.valueSerializer;
            }
        }

        /// <summary>
        /// Looked up on the first XML read or write and then reused from keySerializer.
        /// </summary>
        private XmlSerializer KeySerializer {
            get {
                if(this.keySerializer == null) {
                    this.keySerializer = XmlSerializerManager.Serializer( typeof(TKey) );
                }
                return this.keySerializer;
            }
        }
        private XmlSerializer keySerializer;
        private XmlSerializer valueSerializer;
    }
}
