/*
 * Reads and writes a property reached through a dot-separated path on an object passed as object,
 * using delegates compiled once from expression trees. For a non-empty path, the constructor has
 * MakeGet and MakeSet each walk the path segment by segment, chaining property reads that end in a
 * read of, or a setter call on, the last property. Either builder returns null when a needed
 * accessor is missing. GetValue and SetValue then throw, or, for an empty path, treat the object
 * itself as the value. The list overloads apply the same logic to one element of an IList.
 */
namespace RALRANOR.General.Reflection
{
  using System;
  using System.Collections.Generic;
  using System.Linq.Expressions;
  using System.Runtime.Versioning;
  using System.Reflection;
  using System.Text;
  using System.ComponentModel;

  /// <summary>
  /// Provide access to nested property
  /// <example>NestedPropertyReflector propertyReflector = NestedPropertyReflector(typeof(Class2), "Prop11.Prop21.Prop31")</example>
  /// Efficient realization of reflection base on expression trees
  /// </summary>
  ///
  public class NestedPropertyReflector
  {
    /// <summary>
    /// cached delegates
    /// </summary>
    private Func<object, object> getDelegate;
    /// <summary>
    /// Null when the path is empty or the setter chain cannot be built.
    /// </summary>
    private Action<object, object> setDelegate;

    /// <summary>
    /// Type of owner
    /// </summary>
    public Type OwnerType { get; private set; }

    /// <summary>
    /// Path to nested property
    /// </summary>
    public string NestedPropertyName { get; private set; }

    /// <summary>
    /// Type of propery
    /// </summary>
    public Type PropertyType { get; private set; }

    /// <summary>
    /// Passed to Expression.Convert as the conversion that turns the read property value into
    /// object; null means plain boxing or reference conversion.
    /// </summary>
    public MethodInfo GetConvertMethod { get; private set; }

    /// <summary>
    /// Converts the incoming object value to the last property's type before the setter runs; null
    /// means a plain cast or unboxing.
    /// </summary>
    public MethodInfo SetConvertMethod { get; private set; }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="ownerType">Type of owner data</param>
    /// <param name="nestedPropertyName">path to nested property in format X.X.X.X</param>
    public NestedPropertyReflector(Type ownerType, string nestedPropertyName)
      : this(ownerType, nestedPropertyName, null, null)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="ownerType">Type of owner data</param>
    /// <param name="nestedPropertyName">path to nested property in format X.X.X.X</param>
    /// <param name="getConvertMethod">static conversion method</param>
    /// <param name="setConvertMethod">static conversion method</param>
    public NestedPropertyReflector(Type ownerType, string nestedPropertyName, MethodInfo getConvertMethod, MethodInfo setConvertMethod)
    {
      if (nestedPropertyName == null)
      {
        throw new ArgumentNullException("nestedPropertyName");
      }

      if (ownerType == null)
      {
        throw new ArgumentNullException("ownerType");
      }

      this.GetConvertMethod = getConvertMethod;
      this.SetConvertMethod = setConvertMethod;

      // An empty path needs its own case: splitting it yields one empty segment, which no property
      // matches, so the builders would throw. Here both delegates stay null and the reflector
      // stands for the owner object itself.
      if (nestedPropertyName == string.Empty)
      {
        this.PropertyType = ownerType;
      }
      else
      {
        // MakeGet runs first and MakeSet second, and both assign PropertyType, so the value
        // MakeSet records last is the one kept.
        getDelegate = MakeGet(ownerType, nestedPropertyName, getConvertMethod, setConvertMethod);
        setDelegate = MakeSet(ownerType, nestedPropertyName, getConvertMethod, setConvertMethod);
      }

      OwnerType = ownerType;
      NestedPropertyName = nestedPropertyName;
    }

    private Func<object, object> MakeGet(Type ownerType, string nestedPropertyName, MethodInfo getConvertMethod, MethodInfo setConvertMethod)
    {
      Type propertyOwner = ownerType;

      //program: return ((InstanceType)obj).Property;
      // create object parameter
      var objParameterExpr = Expression.Parameter(typeof(object), "obj");

      // create type convertion expression obj => (InstanceType)obj
      Expression expr = Expression.Convert(objParameterExpr, ownerType);

      // get nested proprety access expession
      PropertyInfo propertyInfo;
      MethodInfo propertyGetMethod;
      // Each segment is looked up as a public property of the previous segment's type. For
      // "Prop11.Prop21.Prop31" on Class2, the tree becomes ((Class2)obj).Prop11.Prop21.Prop31. An
      // empty segment, as in "A..B", matches nothing and throws.
      foreach (string name in nestedPropertyName.Split('.'))
      {
        propertyInfo = propertyOwner.GetProperty(name);

        // check types
        if (propertyInfo == null)
        {
          throw new ArgumentException(string.Format("Property {0} {1} does not exists ", nestedPropertyName, ownerType.ToString()));
        }

        this.PropertyType = propertyInfo.PropertyType;
        // A segment without a public getter makes the whole path unreadable, so no getter is
        // produced and no exception is thrown.
        if (!propertyInfo.CanRead)
        {
          return null;
        }

        propertyGetMethod = propertyInfo.GetGetMethod();
        if (propertyGetMethod == null)
        {
          return null;
        }

        // A null intermediate value makes the compiled delegate throw a NullReferenceException
        // when invoked.
        expr = Expression.MakeMemberAccess(expr, propertyInfo);

        // go to deeper level
        propertyOwner = propertyGetMethod.ReturnType;
      }

      // convert type: (object)((InstanceType)obj).Property
      var convertExpr = Expression.Convert(expr, typeof(object), getConvertMethod);

      var getterExpression = Expression.Lambda<Func<object, object>>(convertExpr, objParameterExpr);
      this.PropertyType = propertyOwner;

      return getterExpression.Compile();
    }

    private Action<object, object> MakeSet(Type ownerType, string nestedPropertyName, MethodInfo getConvertMethod, MethodInfo setConvertMethod)
    {
      Type propertyOwner = ownerType;

      //program: ((InstanceType)obj).Property = (PropertyType)val;
      var objParameterExpr = Expression.Parameter(typeof(object), "obj");

      // create type convertion expression obj => (InstanceType)obj
      Expression expr = Expression.Convert(objParameterExpr, ownerType);

      // get nested proprety access expession
      PropertyInfo propertyInfo;
      MethodInfo propertyGetMethod;
      MethodInfo propertySetMethod;
      string currentName;
      string[] names = nestedPropertyName.Split('.');
      // All segments but the last are only read, to reach the object that owns the property being
      // set. These checks mirror MakeGet, so an unreadable intermediate segment also leaves the
      // path unwritable.
      for (int index = 0; index < names.Length - 1; index ++)
      {
        currentName = names[index];
        propertyInfo = propertyOwner.GetProperty(currentName);

        // check types
        if (propertyInfo == null)
        {
          throw new ArgumentException(string.Format("Property {0} {1} does not exists ", nestedPropertyName, ownerType.ToString()));
        }

        this.PropertyType = propertyInfo.PropertyType;
        if (!propertyInfo.CanRead)
        {
          return null;
        }

        propertyGetMethod = propertyInfo.GetGetMethod();
        if (propertyGetMethod == null)
        {
          return null;
        }

        expr = Expression.MakeMemberAccess(expr, propertyInfo);

        // go to deeper level
        propertyOwner = propertyGetMethod.ReturnType;
      }
      currentName = names[names.Length - 1];

      propertyInfo = propertyOwner.GetProperty(currentName);

      // check types
      if (propertyInfo == null)
      {
        throw new ArgumentException(string.Format("Property {0} {1} does not exists ", nestedPropertyName, ownerType.ToString()));
      }

      this.PropertyType = propertyInfo.PropertyType;
      // A read-only last property, or one without a public setter, yields no setter even though
      // the getter may still exist.
      if (!propertyInfo.CanWrite)
      {
        return null;
      }

      propertySetMethod = propertyInfo.GetSetMethod();
      if (propertySetMethod == null)
      {
        return null;
      }

      var propertyParameterExpr = Expression.Parameter(typeof(object), "value");
      var propertyConvertParameter = Expression.Convert(propertyParameterExpr, propertyInfo.PropertyType, setConvertMethod);

      // The last property's setter is called on the object reached by the chain of reads.
      expr = Expression.Call(expr, propertySetMethod, propertyConvertParameter);

      var setterExpression = Expression.Lambda<Action<object, object>>(expr, objParameterExpr, propertyParameterExpr);

      return setterExpression.Compile();
    }

    /// <summary>
    /// Get instance field on object
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetValue(object data)
    {
      if (getDelegate == null)
      {
        // With an empty path the input object is returned unchanged.
        if (this.NestedPropertyName != string.Empty)
        {
          throw new InvalidOperationException(string.Format("Property {0} is not readable", this.NestedPropertyName));
        }

        return data;
      }

      return getDelegate(data);
    }

    /// <summary>
    /// Set instance field on object
    /// </summary>
    /// <param name="data"></param>
    /// <param name="value"></param>
    public void SetValue(object data, object value)
    {
      // Unlike the list overload, an empty path gets no special case here and always throws.
      if (setDelegate == null)
      {
        throw new InvalidOperationException(string.Format("Property {0} is not writable", this.NestedPropertyName));
      }

      setDelegate(data, value);
    }

    public object GetValue<TList>(IList<TList> list, int index)
    {
      object rez;

      if (getDelegate == null)
      {
        if (this.NestedPropertyName != string.Empty)
        {
          throw new InvalidOperationException(string.Format("Property {0} is not readable", this.NestedPropertyName));
        }

        // An empty path yields the element itself; an index outside the list throws from the
        // list's indexer.
        rez = list[index];
      }
      else
      {
        rez = getDelegate(list[index]);
      }

      return rez;
    }

    public void SetValue<TList>(IList<TList> list, int index, object value)
    {
      if (setDelegate == null)
      {
        if (this.NestedPropertyName != string.Empty)
        {
          throw new InvalidOperationException(string.Format("Property {0} is not writable", this.NestedPropertyName));
        }

        // An empty path replaces the whole element, and value must cast to TList or an
        // InvalidCastException results.
        list[index] = (TList)value;
      }
      else
      {
        setDelegate(list[index], value);
      }
    }

    public override string ToString()
    {
      // The whole path is looked up as one name on the owner type, so a display name is found only
      // when a public property of exactly that name exists. In every other case the raw path is
      // returned.
      PropertyInfo propertyInfo = this.OwnerType.GetProperty(this.NestedPropertyName);
      if (propertyInfo == null)
      {
        return this.NestedPropertyName;
      }

      // Inherited attributes are not searched, and only the first DisplayNameAttribute found is
      // used.
      var attrib = propertyInfo.GetCustomAttributes(typeof(DisplayNameAttribute), false);
      if (attrib.Length > 0)
      {
        return ((DisplayNameAttribute)attrib[0]).DisplayName;
      }
      else
      {
        return this.NestedPropertyName;
      }
    }
  }
}
