/*
 * Converts lists and arrays of T to and from one semicolon-separated string for property grids,
 * and shows each element as its own indexed child row. A derived converter only supplies
 * StringToType. ConvertFrom splits the text and calls StringToType on each piece, while ConvertTo
 * joins the items back with "; ". GetProperties creates one ListPropertyDescriptor per element of
 * an IList<T>, and each descriptor reads and writes its own slot. The localized attributes below
 * look up display texts by resource name, and the collection editor creates empty strings as new
 * items.
 */
namespace ValvoZa.Mind.ComponentModel {
	using System;
	using System.ComponentModel;
	using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Text;
    using System.Linq;

    public abstract class ListConverter<T> : ArrayConverter
	{
        /// <summary>
        /// Parses one piece of the split text into T.
        /// </summary>
        public abstract T StringToType(string S);

		/// <summary>
		/// Exposes the element at one list index as a child property named like "[2]".
		/// </summary>
		class ListPropertyDescriptor : SimplePropertyDescriptor
		{
			readonly int index;

            public ListPropertyDescriptor(Type arrayType, Type elementType, int index)
				: base(arrayType, "[" + index.ToString() + ']', elementType)
			{
				this.index = index;
			}

			public override object GetValue(object component)
			{
				IList<T> list = component as IList<T>;
				// An index past the end, for example after the list shrank, reads as null instead
				// of throwing.
				if (list != null && list.Count > index)
					return list[index];
				return null;
			}
            
			public override void SetValue(object component, object value)
			{
				IList<T> list = component as IList<T>;
				if (list != null) {
					// A value of another type or an index past the end is not stored, but
					// ValueChanged is still raised for any IList<T> component.
					if (list.Count > index && value is T)
						list[index] = (T)value;
					OnValueChanged(component, EventArgs.Empty);
				}
			}
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Arrays keep the base ArrayConverter's element descriptors. Only other IList<T> types
			// get ListPropertyDescriptor.
			if (value is T[])
				return base.GetProperties(context, value, attributes);

			IList<T> list = value as IList<T>;
			if (list != null)
			{
				int count = list.Count();
				var propDesc = new PropertyDescriptor[count];

				Type type = value.GetType();
				for (int i = 0; i < count; i++)
					propDesc[i] = new ListPropertyDescriptor(type, typeof(T), i);
				return new PropertyDescriptorCollection(propDesc);
			}
			// A value that is not a list gets an empty collection, so the grid shows no child
			// rows.
			return new PropertyDescriptorCollection(null);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return true;
			return base.CanConvertFrom(context, sourceType);
		}
        
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				IEnumerable<T> list = value as IEnumerable<T>;
				if (list != null) {
                    // For example, [1,2,3] becomes "1; 2; 3". An empty list yields null, not an
                    // empty string.
                    if (list.Any()) {
					    StringBuilder sb = new StringBuilder();
					    sb.Append(list.First());
					    foreach (var item in list.Skip(1))
						    sb.Append("; " + item);
					    return sb.ToString();
                    }
                    return null;
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			string values = value as string;
			if (values != null)
			{
                // The pattern also swallows spaces around each semicolon, so "1 ; 2;3" splits into
                // "1", "2", "3". An empty string still gives one empty piece.
                List<T> list = new List<T>(Regex.Split(values, " *; *").Select((e) => StringToType(e)));
                // The result takes the shape of the edited property: an array for array-typed
                // properties, otherwise a List<T>.
                if (context.PropertyDescriptor.PropertyType.IsArray)
					return list.ToArray();
				return list;
			}
			return base.ConvertFrom(context, culture, value);
		}

	}

	public class StringListConverter : ListConverter<string> {
		public override string StringToType(string S) {
			return S;
		}
	}

    public class IntListConverter : ListConverter<int>
    {
        public override int StringToType(string S)
        {
            int i;
            if (Int32.TryParse(S, out i))
                return i;
            // Unparsable text becomes 0, so "1; x" yields [1, 0] rather than an error.
            return 0;
        }
    }

    public class LongListConverter : ListConverter<long>
    {
        public override long StringToType(string S)
        {
            long i;
            if (Int64.TryParse(S, out i))
                return i;
            return 0;
        }
    }

    public sealed class LocalizedDescriptionAttribute : DescriptionAttribute {

        public LocalizedDescriptionAttribute(string resourcename) {
            // Reads the text from the application's resources in their shared culture. The
            // two-argument constructor reads it from the resources named after resourceSource
            // instead.
            DescriptionValue = ValvoZa.Mind.Properties.Resources.ResourceManager.GetString(resourcename, ValvoZa.Mind.Properties.Resources.Culture);
        }

        public LocalizedDescriptionAttribute(string resourcename, Type resourceSource) {
            var RM = new System.Resources.ResourceManager(resourceSource);
            DescriptionValue = RM.GetString(resourcename);
        }

    }

    public sealed class LocalizedDisplayNameAttribute : DisplayNameAttribute {
        public LocalizedDisplayNameAttribute(string resourcename) {
            DisplayNameValue = ValvoZa.Mind.Properties.Resources.ResourceManager.GetString(resourcename, ValvoZa.Mind.Properties.Resources.Culture);
        }

        public LocalizedDisplayNameAttribute(string resourcename, Type resourceSource) {
            var RM = new System.Resources.ResourceManager(resourceSource);
            DisplayNameValue = RM.GetString(resourcename);
        }   
    }

    public class ValvoZaStringCollectionEditor : System.ComponentModel.Design.CollectionEditor {
        public ValvoZaStringCollectionEditor(Type type) : base(type) {

        }

        /// <summary>
        /// New items added in the collection editor start as empty strings.
        /// </summary>
        protected override object CreateInstance(Type itemType) {
            return string.Empty;
        }
    }

}
