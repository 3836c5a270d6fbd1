/*
 * Builds a new T and copies into it each public F property that T has with the same name and type,
 * a public setter and no index parameters.
 */
using System.Reflection;

public class Utilities
{
    public static T Construct<F, T>(F Base) where T : F, new()
    {
        T result = new T();
        

        PropertyInfo[] properties = typeof(F).GetProperties();
        foreach (PropertyInfo property in properties)
        {
            // Skip if no setter
            // Setter may not be public
            PropertyInfo derivedProperty = typeof(T).GetProperty(property.Name, property.PropertyType);
            if (derivedProperty != null && derivedProperty.GetSetMethod() != null
                && property.GetIndexParameters().Length == 0 && derivedProperty.GetIndexParameters().Length == 0)
            {
                // Values are assigned as they are, so reference-type properties end up shared
                // between Base and the result.
                derivedProperty.SetValue(result, derivedProperty.GetValue(Base, null), null);
            }
        }

        return result;
    }
}
