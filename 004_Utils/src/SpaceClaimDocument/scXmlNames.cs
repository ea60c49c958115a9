/*
 * Holds the element and attribute names of the custom property XML and converts between element
 * names and scCustomPropertyType. Both lookups are exact, case-sensitive matches on the local name
 * and throw for anything else. Adding a property type therefore means extending both switches and
 * PROPERTY_ELEMENTS together.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Utils.SpaceClaimDocument
{
    internal struct scXmlNames
    {
        /// <summary>
        /// Every property element lives in this namespace, and scCustomProperty builds its elements
        /// in it.
        /// </summary>
        public const string PROPERTIES_NAMESPACE = @"http://www.spaceclaim.com/designDocument/customProperties";
        public const string PROPERTIES_ELEMENT_NAME = @"Properties";
        public const string TEXT_ELEMENT_NAME = @"textProperty";
        public const string BOOL_ELEMENT_NAME = @"boolProperty";
        public const string NUMBER_ELEMENT_NAME = @"numberProperty";
        public const string DATE_ELEMENT_NAME = @"dateProperty";
        public const string VALUE_ELEMENT_NAME = @"Value";
        public const string ID_ATTRIBUTE_NAME = @"id";
        public const string NAME_ATTRIBUTE_NAME = @"name";

        /// <summary>
        /// Full name, local name plus namespace, of the Properties element.
        /// </summary>
        public static readonly XName PROPERTIES_XNAME =
            XName.Get(PROPERTIES_ELEMENT_NAME, PROPERTIES_NAMESPACE);

        /// <summary>
        /// Maps the xsi and xsd prefixes to the standard XML Schema instance and XML Schema
        /// namespaces.
        /// </summary>
        public static readonly Dictionary<string, string> FIRST_LEVEL_NAMESPACES =
             new Dictionary<string, string>
            {
                {"xsi", @"http://www.w3.org/2001/XMLSchema-instance" },
                {"xsd", @"http://www.w3.org/2001/XMLSchema" },
            };

        /// <summary>
        /// Local names of all four property elements, the same set that the two switches below
        /// cover.
        /// </summary>
        public static readonly string[] PROPERTY_ELEMENTS =
            {
                TEXT_ELEMENT_NAME,
                BOOL_ELEMENT_NAME,
                NUMBER_ELEMENT_NAME,
                DATE_ELEMENT_NAME
            };

        /// <summary>
        /// Takes a local name without its namespace; boolProperty gives Bool, while BoolProperty
        /// throws.
        /// </summary>
        public static scCustomPropertyType GetPropertyTypeFromElementName(string elementName)
        {
            switch (elementName)
            {
                case TEXT_ELEMENT_NAME:
                    return scCustomPropertyType.Text;
                case BOOL_ELEMENT_NAME:
                    return scCustomPropertyType.Bool;
                case NUMBER_ELEMENT_NAME:
                    return scCustomPropertyType.Number;
                case DATE_ELEMENT_NAME:
                    return scCustomPropertyType.Date;
            }
            throw new Exception("Unknown element name : " + elementName);
        }

        /// <summary>
        /// Inverse of GetPropertyTypeFromElementName; a value outside the four defined types
        /// throws.
        /// </summary>
        public static String GetElementNameFromPropertyType(scCustomPropertyType type)
        {
            switch (type)
            {
                case scCustomPropertyType.Bool:
                    return BOOL_ELEMENT_NAME;
                case scCustomPropertyType.Date:
                    return DATE_ELEMENT_NAME;
                case scCustomPropertyType.Number:
                    return NUMBER_ELEMENT_NAME;
                case scCustomPropertyType.Text:
                    return TEXT_ELEMENT_NAME;
                default:
                    throw new Exception(
                        "Unknown spCustomPropertyType : "
                        + type.ToString());
            }
        }
    }
}
