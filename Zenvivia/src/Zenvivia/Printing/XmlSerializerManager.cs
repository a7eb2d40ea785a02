/*
 * Caches one XmlSerializer per type for the life of the process; concurrent first requests may
 * each build one, but GetOrAdd stores and returns just one.
 */
using System;
using System.Collections.Concurrent;
using System.Xml.Serialization;

namespace Zenvivia.Printing
{
    /// <summary>One XmlSerializer a type (building one is costly).</summary>
    internal static class XmlSerializerManager
    {
        private static readonly ConcurrentDictionary<Type, XmlSerializer> serializers = new ConcurrentDictionary<Type, XmlSerializer>();

        internal static XmlSerializer Serializer(Type type)
        {
            return serializers.GetOrAdd(type, t => new XmlSerializer(t));
        }
    }
}
