using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum DisplayLanguage
    {
        ENGLISH = 1,
        RUSSIAN = 2,
        DUTCH = 3,
        FRENCH = 4,
        SPAINISH = 5,
        HUNGARIAN = 6,
        ITALIAN = 7,
        DANISH = 8,
        SWEDISH = 9,
        NORWEGIAN = 10,
        GERMAN = 11,
        PORTUGUESE_BRAZILIAN = 12,
        JAPANESE = 13,
        ROMANIA = 14,
        THAI = 15,
        GREEK = 16,
        POLISH = 17,
        TURKISH = 18,
        HINDI = 19,
        PORTUGUESE = 20,
        FINNISH = 21,
        LITHUANIAN = 22,
        CZECH = 23,
        KOREAN = 24,
        SIMPLIFIED_CHINESE = 25,
        TRADITIONAL_CHINESE = 26,
        ARABIC = 27,
        HEBREW = 28,
        CATALONIA = 29,
        WELSH = 30,
    }
}
