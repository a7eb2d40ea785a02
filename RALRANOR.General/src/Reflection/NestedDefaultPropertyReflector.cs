/*
 * Builds compiled delegates that read and write an indexed property at the end of a dot-separated
 * property path, so repeated access avoids reflection calls. The constructor resolves the path
 * once: every segment before the last is read as an ordinary public property, and the last either
 * names the indexed property or, when empty, selects the type's default member through
 * DefaultMemberAttribute. GetValue and SetValue pass the object and index to the cached delegates.
 * The generic class types the index as TIndex; the non-generic class takes it as object and
 * converts it to the indexer's single parameter type.
 */
namespace RALRANOR.General.Reflection
{
  using System;
  using System.Linq.Expressions;
  using System.Runtime.Versioning;
  using System.Reflection;
  using System.Text;
  using System.ComponentModel;

  /// <summary>
  /// Provide access to nested default (indexed) property
  /// Efficient realization of reflection base on expression trees
  /// </summary>
  public class NestedDefaultPropertyReflector<TIndex>
  {
    /// <summary>
    /// cached delegates
    /// </summary>
    private Func<object, TIndex, object> getDelegate;
    /// <summary>
    /// Null when the last property has no public setter or a segment before it cannot be read;
    /// SetValue then throws instead of calling it.
    /// </summary>
    private Action<object, TIndex, object> setDelegate;

    /// <summary>
    /// Type of owner
    /// </summary>
    public Type OwnerType { get; private set; }

    /// <summary>
    /// Path to default property
    /// </summary>
    public string PathToDefaultProperty { get; private set; }


    /// <summary>
    /// Type of propery
    /// </summary>
    public Type PropertyType { get; private set; }


    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="ownerType">Type of owner data</param>
    /// <param name="pathToDefault">path to nested default property without its name</param>
    public NestedDefaultPropertyReflector(Type ownerType, string pathToDefault)
      : this(ownerType, pathToDefault, null, null)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="ownerType">Type of owner data</param>
    /// <param name="pathToDefaultProperty">path to nested default property without its name</param>
    /// <param name="getConvertMethod">static conversion method</param>
    /// <param name="setConvertMethod">static conversion method</param>
    public NestedDefaultPropertyReflector(Type ownerType, string pathToDefaultProperty, MethodInfo getConvertMethod, MethodInfo setConvertMethod)
    {
      // Both arguments are checked before either delegate is built, because building splits the
      // path and reflects over ownerType.
      if (pathToDefaultProperty == null)
      {
        throw new ArgumentNullException("pathToDefault");
      }

      if (null == ownerType)
      {
        throw new ArgumentNullException("ownerType");
      }

      // MakeGet runs first and MakeSet second; both assign PropertyType along the way, so the
      // value left is the one MakeSet reached. An ArgumentException from either aborts
      // construction.
      getDelegate = MakeGet(ownerType, pathToDefaultProperty, getConvertMethod);
      setDelegate = MakeSet(ownerType, pathToDefaultProperty, setConvertMethod);

      OwnerType = ownerType;
      PathToDefaultProperty = pathToDefaultProperty;
    }

    /// <summary>
    /// Builds (obj, index) =&gt; (object)((Owner)obj).A.B[index] for a path such as "A.B." or
    /// "A.B.Last", using reflection only here.
    /// </summary>
    private Func<object, TIndex, object> MakeGet(Type ownerType, string nestedPropertyName, MethodInfo getConvertMethod)
    {
      Type propertyOwner = ownerType;

      // pragram: (GetInstanceType)((PropertyOwner)obj).InstanceProperty
      // create object parameter
      var objParameterExpr = Expression.Parameter(typeof(object), "obj");

      // create type conversion expression obj => (PropertyOwner)obj
      Expression expr = Expression.Convert(objParameterExpr, ownerType);

      // get nested property access expession
      PropertyInfo propertyInfo;
      MethodInfo propertyGetMethod;
      string currentName;
      // Example: "Rows.Cells." splits into "Rows", "Cells" and "", so Rows and Cells are read in
      // turn and the default member of the type Cells returns is indexed; "" splits into one empty
      // segment and indexes ownerType itself.
      string[] names = nestedPropertyName.Split('.');
      for (int index = 0; index < names.Length - 1; index++)
      {
        currentName = names[index];
        // GetProperty(string) finds only public properties and throws AmbiguousMatchException when
        // several share the name, as overloaded indexers do.
        propertyInfo = propertyOwner.GetProperty(currentName);

        // check types
        if (propertyInfo == null)
        {
          throw new ArgumentException(string.Format("Property {0} {1} does not exists ", nestedPropertyName, ownerType.ToString()));
        }

        PropertyType = propertyInfo.PropertyType;
        if (!propertyInfo.CanRead)
        {
          // An unreadable segment gives a null delegate rather than an exception; the failure
          // shows up only when GetValue is called.
          return null;
        }

        propertyGetMethod = propertyInfo.GetGetMethod();
        if (propertyGetMethod == null)
        {
          return null;
        }

        // In the compiled delegate, a null value at this step throws NullReferenceException at
        // call time.
        expr = Expression.MakeMemberAccess(expr, propertyInfo);

        // go to deeper level
        propertyOwner = propertyGetMethod.ReturnType;
      }

      // get default property for last
      currentName = names[names.Length - 1];
      // A non-empty last segment is taken as the indexer's own property name.
      if (currentName != string.Empty)
      {
        propertyInfo = propertyOwner.GetProperty(currentName);
      }
      else
      {
        // there is no property name => get default property
        var attributes = propertyOwner.GetCustomAttributes(typeof(DefaultMemberAttribute), true);
        // With no attribute found, the path names nothing to index and construction fails.
        if (attributes.Length == 0)
        {
          throw new ArgumentException(string.Format("Property {0} {1} does not exists ", nestedPropertyName, ownerType.ToString()));
        }

        // If the attribute names a method or field instead of a property, GetProperty returns null
        // and the check below throws.
        propertyInfo = propertyOwner.GetProperty(((DefaultMemberAttribute)attributes[0]).MemberName);

      }

      // check types
      if (propertyInfo == null)
      {
        throw new ArgumentException(string.Format("Property {0} {1} does not exists ", nestedPropertyName, ownerType.ToString()));
      }

      PropertyType = propertyInfo.PropertyType;
      if (!propertyInfo.CanRead)
      {
        return null;
      }

      propertyGetMethod = propertyInfo.GetGetMethod();
      if (propertyGetMethod == null)
      {
        return null;
      }

      // set last property: (GetInstanceType)(PropertyOwner).InstanceProperty
      var indexParameterExpr = Expression.Parameter(typeof(TIndex), "index");

      // Expression.Call throws ArgumentException when the getter does not accept one TIndex
      // argument, for instance an ordinary property with no index parameter.
      expr = Expression.Call(expr, propertyGetMethod, indexParameterExpr);

      // Without getConvertMethod this is a plain boxing or reference conversion; with it the given
      // static method produces the object.
      var convertExpr = Expression.Convert(expr, typeof(object), getConvertMethod);

      var getterExpression = Expression.Lambda<Func<object, TIndex, object>>(convertExpr, objParameterExpr, indexParameterExpr);

      // Compilation happens once per instance; each GetValue then costs one delegate call.
      return getterExpression.Compile();
    }

    /// <summary>
    /// Mirrors MakeGet but ends in ((Owner)obj).A.B[index] = (PropertyType)value; every segment
    /// before the last still has to be readable.
    /// </summary>
    private Action<object, TIndex, object> MakeSet(Type ownerType, string nestedPropertyName, MethodInfo setConvertMethod)
    {
      Type propertyOwner = ownerType;

      //program: ((PropertyOwner)obj).InstanceProperty = (PropertyInstanceType)val;
      var objParameterExpr = Expression.Parameter(typeof(object), "obj");
      Expression expr = Expression.Convert(objParameterExpr, ownerType);

      // get nested property access expession
      PropertyInfo propertyInfo;
      MethodInfo propertyGetMethod;
      MethodInfo propertySetMethod;
      string currentName;
      string[] names = nestedPropertyName.Split('.');
      for (int index = 0; index < names.Length - 1; index++)
      {
        currentName = names[index];
        propertyInfo = propertyOwner.GetProperty(currentName);

        // check types
        if (propertyInfo == null)
        {
          throw new ArgumentException(string.Format("Property {0} {1} does not exists ", nestedPropertyName, ownerType.ToString()));
        }

        PropertyType = propertyInfo.PropertyType;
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

      // get default property for last
      currentName = names[names.Length - 1];
      if (currentName != string.Empty)
      {
        propertyInfo = propertyOwner.GetProperty(currentName);
      }
      else
      {
        // there is no property name => get default property
        var attributes = propertyOwner.GetCustomAttributes(typeof(DefaultMemberAttribute), true);
        if (attributes.Length == 0)
        {
          throw new ArgumentException(string.Format("Property {0} {1} does not exists ", nestedPropertyName, ownerType.ToString()));
        }

        propertyInfo = propertyOwner.GetProperty(((DefaultMemberAttribute)attributes[0]).MemberName);
      }

      // check types
      if (propertyInfo == null)
      {
        throw new ArgumentException(string.Format("Property {0} {1} does not exists ", nestedPropertyName, ownerType.ToString()));
      }


      PropertyType = propertyInfo.PropertyType;
      // A read-only indexer leaves only the setter null; the getter built earlier stays usable.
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
      var indexParameterExpr = Expression.Parameter(typeof(TIndex), "index");

      // Casts or unboxes the value to the property type, or calls setConvertMethod; a value of
      // another type fails with InvalidCastException, and a null value fails when PropertyType is
      // a value type.
      var propertyConvertParameter = Expression.Convert(propertyParameterExpr, propertyInfo.PropertyType, setConvertMethod);

      // The set accessor takes the index first and the value second.
      expr = Expression.Call(expr, propertySetMethod, indexParameterExpr, propertyConvertParameter);

      var setterExpression = Expression.Lambda<Action<object, TIndex, object>>(expr, objParameterExpr, indexParameterExpr, propertyParameterExpr);

      return setterExpression.Compile();
    }

    /// <summary>
    /// Get instance field on object
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetValue(object data, TIndex index)
    {
      if (getDelegate == null)
      {
        throw new InvalidOperationException(string.Format("Property {0} of {1} is not readable", PathToDefaultProperty, OwnerType));
      }

      return getDelegate(data, index);
    }

    public T GetValue<T>(object data, TIndex index)
    {
      // Convert.ChangeType needs an IConvertible value: a property returning the string "42" read
      // through GetValue<int> gives 42, while a null result with a value-type T throws.
      return (T)Convert.ChangeType(GetValue(data, index), typeof(T));
    }

    /// <summary>
    /// Set instance field on object
    /// </summary>
    /// <param name="data"></param>
    /// <param name="value"></param>
    public void SetValue(object data, TIndex index, object value)
    {
      if (setDelegate == null)
      {
        throw new InvalidOperationException(string.Format("Property {0} of {1} is not writable", PathToDefaultProperty, OwnerType));
      }

      setDelegate(data, index, value);
    }

    public override string ToString()
    {
      // The whole path is looked up as one property name, so only a path that is a single property
      // of OwnerType can supply a DisplayName; a dotted path is returned as it stands.
      PropertyInfo propertyInfo = this.OwnerType.GetProperty(this.PathToDefaultProperty);
      if (propertyInfo == null)
      {
        return this.PathToDefaultProperty;
      }

      var attrib = propertyInfo.GetCustomAttributes(typeof(DisplayNameAttribute), false);
      if (attrib.Length > 0)
      {
        return ((DisplayNameAttribute)attrib[0]).DisplayName;
      }
      else
      {
        return this.PathToDefaultProperty;
      }
    }
  }









  /// <summary>
  /// Provide access to nested default (indexed) property
  /// Efficient realization of reflection base on expression trees
  /// </summary>
  ///
  public class NestedDefaultPropertyReflector
  {
    /// <summary>
    /// cached delegates
    /// </summary>
    private Func<object, object, object> getDelegate;
    /// <summary>
    /// Same role as in the generic class, with the index taken as object; null when the path cannot
    /// be written.
    /// </summary>
    private Action<object, object, object> setDelegate;

    /// <summary>
    /// Type of owner
    /// </summary>
    public Type OwnerType { get; private set; }

    /// <summary>
    /// Path to default property
    /// </summary>
    public string PathToDefaultProperty { get; private set; }

    /// <summary>
    /// Type of propery
    /// </summary>
    public Type PropertyType { get; private set; }


    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="ownerType">Type of owner data</param>
    /// <param name="pathToDefaultProperty">path to nested default property without its name</param>
    public NestedDefaultPropertyReflector(Type ownerType, string pathToDefaultProperty)
      : this(ownerType, pathToDefaultProperty, null, null)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="ownerType">Type of owner data</param>
    /// <param name="pathToDefaultProperty">path to nested default property without its name</param>
    /// <param name="getConvertMethod">static conversion method</param>
    /// <param name="setConvertMethod">static conversion method</param>
    public NestedDefaultPropertyReflector(Type ownerType, string pathToDefaultProperty, MethodInfo getConvertMethod, MethodInfo setConvertMethod)
    {
      if (pathToDefaultProperty == null)
      {
        throw new ArgumentNullException("pathToDefaultProperty");
      }

      if (null == ownerType)
      {
        throw new ArgumentNullException("ownerType");
      }

      // MakeGet checks the index parameter count only when the indexer has a public getter, and
      // MakeSet only when it has a public setter, so a wrong count throws from whichever builder
      // reaches its check first.
      getDelegate = MakeGet(ownerType, pathToDefaultProperty, getConvertMethod);
      setDelegate = MakeSet(ownerType, pathToDefaultProperty, setConvertMethod);

      OwnerType = ownerType;
      PathToDefaultProperty = pathToDefaultProperty;
    }

    /// <summary>
    /// Builds (obj, index) =&gt; (object)((Owner)obj).A.B[(IndexType)index], with IndexType taken
    /// from the indexer's only parameter.
    /// </summary>
    private Func<object, object, object> MakeGet(Type ownerType, string nestedPropertyName, MethodInfo getConvertMethod)
    {
      Type propertyOwner = ownerType;

      // pragram: (GetInstanceType)((PropertyOwner)obj).InstanceProperty
      // create object parameter
      var objParameterExpr = Expression.Parameter(typeof(object), "obj");

      // create type conversion expression obj => (PropertyOwner)obj
      Expression expr = Expression.Convert(objParameterExpr, ownerType);

      // get nested property access expession
      PropertyInfo propertyInfo;
      MethodInfo propertyGetMethod;
      string currentName;
      // Segments are split on '.', so "Header." selects the default member of Header's type and
      // "Header.Item" names the indexer Item directly.
      string[] names = nestedPropertyName.Split('.');
      for (int index = 0; index < names.Length - 1; index++)
      {
        currentName = names[index];
        propertyInfo = propertyOwner.GetProperty(currentName);

        // check types
        if (propertyInfo == null)
        {
          throw new ArgumentException(string.Format("Property {0} {1} does not exists ", nestedPropertyName, ownerType.ToString()));
        }

        PropertyType = propertyInfo.PropertyType;
        // An unreadable segment yields null here too, and GetValue throws
        // InvalidOperationException later.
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

      // get default property for last
      currentName = names[names.Length - 1];
      if (currentName != string.Empty)
      {
        propertyInfo = propertyOwner.GetProperty(currentName);
      }
      else
      {
        // there is no property name => get default property
        var attributes = propertyOwner.GetCustomAttributes(typeof(DefaultMemberAttribute), true);
        if (attributes.Length == 0)
        {
          throw new ArgumentException(string.Format("Property {0} {1} does not exists ", nestedPropertyName, ownerType.ToString()));
        }

        propertyInfo = propertyOwner.GetProperty(((DefaultMemberAttribute)attributes[0]).MemberName);

      }

      // check types
      if (propertyInfo == null)
      {
        throw new ArgumentException(string.Format("Property {0} {1} does not exists ", nestedPropertyName, ownerType.ToString()));
      }

      PropertyType = propertyInfo.PropertyType;
      if (!propertyInfo.CanRead)
      {
        return null;
      }

      propertyGetMethod = propertyInfo.GetGetMethod();
      if (propertyGetMethod == null)
      {
        return null;
      }

      // set last property: (GetInstanceType)(PropertyOwner).InstanceProperty
      var indexParameterExpr = Expression.Parameter(typeof(object), "index");
      var parameters = propertyInfo.GetIndexParameters();
      // Unlike the generic class, the count is checked explicitly: an indexer with two parameters,
      // or a plain property with none, throws ArgumentException here.
      if (parameters.Length != 1)
      {
        throw new ArgumentException("Incorect prameter count");
      }

      // For a value-type parameter the boxed index must hold exactly that type: for this[int] a
      // boxed int 3 works, while a boxed long 3 or the string "3" throws InvalidCastException at
      // call time.
      var indexConvertExpr = Expression.Convert(indexParameterExpr, parameters[0].ParameterType);

      expr = Expression.Call(expr, propertyGetMethod, indexConvertExpr);

      // getConvertMethod, when given, must be a static method accepting the indexer's value, and
      // replaces the plain boxing.
      var convertExpr = Expression.Convert(expr, typeof(object), getConvertMethod);

      var getterExpression = Expression.Lambda<Func<object, object, object>>(convertExpr, objParameterExpr, indexParameterExpr);

      return getterExpression.Compile();
    }

    /// <summary>
    /// Builds (obj, index, value) =&gt; ((Owner)obj).A.B[(IndexType)index] = (PropertyType)value.
    /// </summary>
    private Action<object, object, object> MakeSet(Type ownerType, string nestedPropertyName, MethodInfo setConvertMethod)
    {
      Type propertyOwner = ownerType;

      //program: ((PropertyOwner)obj).InstanceProperty = (PropertyInstanceType)val;
      var objParameterExpr = Expression.Parameter(typeof(object), "obj");
      Expression expr = Expression.Convert(objParameterExpr, ownerType);

      // get nested property access expession
      PropertyInfo propertyInfo;
      MethodInfo propertyGetMethod;
      MethodInfo propertySetMethod;
      string currentName;
      string[] names = nestedPropertyName.Split('.');
      for (int index = 0; index < names.Length - 1; index++)
      {
        currentName = names[index];
        propertyInfo = propertyOwner.GetProperty(currentName);

        // check types
        if (propertyInfo == null)
        {
          throw new ArgumentException(string.Format("Property {0} {1} does not exists ", nestedPropertyName, ownerType.ToString()));
        }

        PropertyType = propertyInfo.PropertyType;
        if (!propertyInfo.CanRead)
        {
          // A setter also needs every earlier segment to be readable, since the owner of the
          // indexer is reached by reading them.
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

      // get default property for last
      currentName = names[names.Length - 1];
      if (currentName != string.Empty)
      {
        propertyInfo = propertyOwner.GetProperty(currentName);
      }
      else
      {
        // there is no property name => get default property
        var attributes = propertyOwner.GetCustomAttributes(typeof(DefaultMemberAttribute), true);
        // Throws when the path ends in an empty segment and the reached type carries no
        // DefaultMemberAttribute.
        if (attributes.Length == 0)
        {
          throw new ArgumentException(string.Format("Property {0} {1} does not exists ", nestedPropertyName, ownerType.ToString()));
        }

        propertyInfo = propertyOwner.GetProperty(((DefaultMemberAttribute)attributes[0]).MemberName);
      }

      // check types
      if (propertyInfo == null)
      {
        throw new ArgumentException(string.Format("Property {0} {1} does not exists ", nestedPropertyName, ownerType.ToString()));
      }


      PropertyType = propertyInfo.PropertyType;
      // Returning here skips the index count check below, so a read-only indexer never reaches it
      // in MakeSet.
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
      var indexParameterExpr = Expression.Parameter(typeof(object), "index");


      var parameters = propertyInfo.GetIndexParameters();
      if (parameters.Length != 1)
      {
        throw new ArgumentException("Incorect prameter count");
      }

      // The index is converted to its parameter type as in MakeGet, and the value to PropertyType
      // or through setConvertMethod.
      var indexConvertParameter = Expression.Convert(indexParameterExpr, parameters[0].ParameterType);
      var propertyConvertParameter = Expression.Convert(propertyParameterExpr, propertyInfo.PropertyType, setConvertMethod);

      // Arguments go in accessor order, index then value.
      expr = Expression.Call(expr, propertySetMethod, indexConvertParameter, propertyConvertParameter);

      var setterExpression = Expression.Lambda<Action<object, object, object>>(expr, objParameterExpr, indexParameterExpr, propertyParameterExpr);

      return setterExpression.Compile();
    }

    /// <summary>
    /// Get instance field on object
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetValue(object data, object index)
    {
      // getDelegate is null when some segment or the indexer itself has no public getter.
      if (getDelegate == null)
      {
        throw new InvalidOperationException(string.Format("Property {0} of {1} is not readable", PathToDefaultProperty, OwnerType));
      }

      // The delegate casts data to OwnerType, so an object of another type throws
      // InvalidCastException.
      return getDelegate(data, index);
    }

    public T GetValue<T>(object data, object index)
    {
      // Passes CurrentCulture explicitly, so a string result is parsed by the current culture's
      // rules.
      return (T)Convert.ChangeType(GetValue(data, index), typeof(T), System.Globalization.CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Set instance field on object
    /// </summary>
    /// <param name="data"></param>
    /// <param name="value"></param>
    public void SetValue(object data, object index, object value)
    {
      // setDelegate is null for a read-only indexer, an unreadable segment, or a non-public set
      // accessor.
      if (setDelegate == null)
      {
        throw new InvalidOperationException(string.Format("Property {0} of {1} is not writable", PathToDefaultProperty, OwnerType));
      }

      setDelegate(data, index, value);
    }

    public override string ToString()
    {
      // Same lookup as the generic ToString: only a single-property path can yield a DisplayName.
      PropertyInfo propertyInfo = this.OwnerType.GetProperty(this.PathToDefaultProperty);
      if (propertyInfo == null)
      {
        return this.PathToDefaultProperty;
      }

      var attrib = propertyInfo.GetCustomAttributes(typeof(DisplayNameAttribute), false);
      if (attrib.Length > 0)
      {
        return ((DisplayNameAttribute)attrib[0]).DisplayName;
      }
      else
      {
        return this.PathToDefaultProperty;
      }
    }
  }
}
