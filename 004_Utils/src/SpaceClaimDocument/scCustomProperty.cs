/*
 * Wraps one custom property element of a design document's XML, typed as text, bool, number or
 * date. The element name gives the type, a name attribute gives the property name, and the value
 * sits in a single child Value element in the same namespace. New properties get a fresh element
 * with a random GUID id, while an existing element can be wrapped as it is. Typed getters parse
 * the element text each time, and typed setters format a string and replace the child element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace Utils.SpaceClaimDocument
{
    public class scCustomProperty
    {
        /// <summary>
        /// Seconds with seven fractional digits followed by the zone offset, such as +01:00.
        /// </summary>
        private const string DATE_FORMAT = @"yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffffzzz";

        XElement mElement;
        public XElement XmlElement { get { return mElement; } }

        /// <summary>
        /// Fixed at construction, taken either from the constructor overload or from the element
        /// name.
        /// </summary>
        scCustomPropertyType mType;

        public string Name
        {
            // Throws NullReferenceException when the element has no name attribute.
            get { return mElement.Attribute(XName.Get("name")).Value; }
        }

        public scCustomPropertyType Type
        {
            get { return mType; }
        }

        public bool IsText { get { return mType == scCustomPropertyType.Text; } }
        public bool IsBool { get { return mType == scCustomPropertyType.Bool; } }
        public bool IsDate { get { return mType == scCustomPropertyType.Date; } }
        public bool IsNumber { get { return mType == scCustomPropertyType.Number; } }

        public string Text
        {
            // XElement.Value joins all descendant text, so it returns the text of the Value child.
            get { return mElement.Value; }
            set { SetValue(value); }
        }
        public double Number
        {
            // Written and parsed with the invariant culture, so a document reads the same number on
            // any machine; a non-numeric value throws FormatException.
            get { return Double.Parse(mElement.Value, CultureInfo.InvariantCulture); }
            set { SetValue(value.ToString(CultureInfo.InvariantCulture)); }
        }

        public bool Bool
        {
            get { return Boolean.Parse(mElement.Value); }
            // Written in lower case as true or false, which Boolean.Parse reads back regardless of
            // case.
            set { SetValue(value.ToString().ToLower()); }
        }
        public DateTime Date
        {
            get { return DateTime.Parse(mElement.Value); }
            set { SetValue(value.ToString(DATE_FORMAT)); }
        }

        public scCustomProperty(string propertyName, string value)
        {
            // The type is set before generateXElementTemplate runs, because the element name is
            // chosen from it.
            mType = scCustomPropertyType.Text;
            mElement = generateXElementTemplate(propertyName);
            Text = value;
        }

        public scCustomProperty(string propertyName, bool value)
        {
            mType = scCustomPropertyType.Bool;
            mElement = generateXElementTemplate(propertyName);
            Bool = value;
        }

        public scCustomProperty(string propertyName, double value)
        {
            mType = scCustomPropertyType.Number;
            mElement = generateXElementTemplate(propertyName);
            Number = value;
        }

        public scCustomProperty(string propertyName, DateTime value)
        {
            mType = scCustomPropertyType.Date;
            mElement = generateXElementTemplate(propertyName);
            Date = value;
        }

        public scCustomProperty(XElement propertyElement)
        {
            // The element is wrapped, not copied, so later setters change the caller's XML tree;
            // an unknown element name throws in the lookup below.
            mElement = propertyElement;
            mType = scXmlNames.GetPropertyTypeFromElementName(mElement.Name.LocalName);
        }

        /// <summary>
        /// Removes the existing child elements, then adds one Value element in the parent's
        /// namespace holding the given text.
        /// </summary>
        public void SetValue(string value)
        {
            foreach (var v in mElement.Elements())
                v.Remove();

            var valueElement = new XElement(XName.Get(
                scXmlNames.VALUE_ELEMENT_NAME,
                mElement.Name.NamespaceName));
            valueElement.Add(value);
            mElement.Add(valueElement);
        }

        public override string ToString()
        {
            // The name is left-aligned and padded to 25 characters, followed by the raw value.
            return String.Format("{0,-25} {1}", Name, mElement.Value);
        }

        private bool validateString(string value)
        {
            switch (Type)
            {
                case scCustomPropertyType.Bool:
                    bool b;
                    return Boolean.TryParse(value, out b);
                case scCustomPropertyType.Date:
                    DateTime d;
                    return DateTime.TryParse(value, out d);
                case scCustomPropertyType.Number:
                    double db;
                    return Double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
                case scCustomPropertyType.Text:
                    return !String.IsNullOrEmpty(value);
                default:
                    throw new NotSupportedException("Unknown property type : "
                        + Type.ToString());
            }
        }

        private XElement generateXElementTemplate(string propertyName)
        {
            XElement result = new XElement(XName.Get(
                scXmlNames.GetElementNameFromPropertyType(mType),
                scXmlNames.PROPERTIES_NAMESPACE
                ));

            // Each new property gets a newly generated random GUID as its id.
            result.Add(new XAttribute(
                XName.Get(scXmlNames.ID_ATTRIBUTE_NAME), //"id"
                Guid.NewGuid().ToString()));

            result.Add(new XAttribute(
                XName.Get(scXmlNames.NAME_ATTRIBUTE_NAME), //"name"
                propertyName));

            return result;
        }


    }
}
