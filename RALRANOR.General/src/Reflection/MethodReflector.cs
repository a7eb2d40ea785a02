/*
 * Compiles one method, found by name and exact parameter types among public and non-public, static
 * and instance members, into a delegate whose parameters are all object, so it can be invoked
 * repeatedly without MethodInfo.Invoke. The constructor builds an expression tree that casts the
 * instance and each argument to their declared types, then calls the method. It stores the
 * compiled delegate in a slot indexed by argument count. Call overloads serve void methods and
 * CallFunc overloads serve methods with a result, each reading the slot for its own arity.
 */
namespace RALRANOR.General.Reflection
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Linq.Expressions;
  using System.Reflection;
  using System.Text;

  public class MethodReflector
  {
    /// <summary>
    /// cached delegates
    /// maximum supported arguments
    /// </summary>
    private const int MAX_ARGUMENTS = 4;
    /// <summary>
    /// Only the slot at index arguments.Length is filled, and any other slot stays null. With four
    /// slots, the method may take at most three arguments.
    /// </summary>
    private object[] callDelegates = new object[MAX_ARGUMENTS];

    /// <summary>
    /// Type of owner
    /// </summary>
    public Type OwnerType { get; private set; }

    /// <summary>
    /// Name of method
    /// </summary>
    public string MethodName { get; private set; }


    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="ownerType">Type of owner data</param>
    /// <param name="methodName">name of method</param>
    /// <param name="arguments">types of method arguments</param>
    public MethodReflector(Type ownerType, string methodName, params Type[] arguments)
    {
      OwnerType = ownerType;
      MethodName = methodName;

      var parameters = new List<ParameterExpression>(arguments.Length);
      var arg_exps = new List<Expression>(arguments.Length);

      // Passing the argument types picks the overload whose parameters match exactly. If none is
      // found, mi is null and the constructor fails at mi.IsStatic below.
      MethodInfo mi = ownerType.GetMethod(
        methodName,
        BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic,
        null,
        arguments,
        null);

      // The instance parameter is always first, even for static methods, so every delegate has the
      // shape (instance, arg0, ...).
      var instanceParameter = Expression.Parameter(typeof(object), "instance");
      var instanceConvertParameter = Expression.Convert(instanceParameter, ownerType);

      parameters.Add(instanceParameter);

      for (int i = 0; i < arguments.Length; i++)
      {
        var propertyParameter = Expression.Parameter(typeof(object), string.Concat("arg", i));
        var propertyConvertParameter = Expression.Convert(propertyParameter, arguments[i]);

        parameters.Add(propertyParameter);
        arg_exps.Add(propertyConvertParameter);
      }

      // For a static method the instance parameter is ignored, so any value, including null, may
      // be passed for it.
      var call = Expression.Call(mi.IsStatic ? null : instanceConvertParameter, mi, arg_exps);

      // Untyped Expression.Lambda infers Action<object,...> for a void body and
      // Func<object,...,object> otherwise. These are the types the Call and CallFunc overloads
      // cast to, so using the wrong family fails that cast.
      if (mi.ReturnType == typeof(void))
      {
        var lambda = Expression.Lambda(call, parameters.ToArray());
        this.callDelegates[arguments.Length] = lambda.Compile();
      }
      else
      {
        // Boxing the result lets one Func shape serve any return type; an int result of 5 comes
        // back as a boxed 5.
        var callConvert = Expression.Convert(call, typeof(object));
        var lambda = Expression.Lambda(callConvert, parameters.ToArray());
        this.callDelegates[arguments.Length] = lambda.Compile();
      }
    }

    #region Action<>

    public void Call(object instance)
    {
      ((Action<object>)this.callDelegates[0])(instance);
    }

    public void Call(object instance, object argument0)
    {
      ((Action<object, object>)this.callDelegates[1])(instance, argument0);
    }

    public void Call(object instance, object argument0, object argument1)
    {
      ((Action<object, object, object>)this.callDelegates[2])(instance, argument0, argument1);
    }

    public void Call(object instance, object argument0, object argument1, object argument2)
    {
      ((Action<object, object, object, object>)this.callDelegates[3])(instance, argument0, argument1, argument2);
    }

    #endregion

    #region Func<>

    public object CallFunc(object instance)
    {
      return ((Func<object, object>)this.callDelegates[0])(instance);
    }

    public object CallFunc(object instance, object argument0)
    {
      return ((Func<object, object, object>)this.callDelegates[1])(instance, argument0);
    }

    public object CallFunc(object instance, object argument0, object argument1)
    {
      return ((Func<object, object, object, object>)this.callDelegates[2])(instance, argument0, argument1);
    }

    public object CallFunc(object instance, object argument0, object argument1, object argument2)
    {
      return ((Func<object, object, object, object, object>)this.callDelegates[3])(instance, argument0, argument1, argument2);
    }

    #endregion

  }

}
