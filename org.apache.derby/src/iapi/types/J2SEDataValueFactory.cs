/*
 * Supplies SQL data-value holders by extending DataValueFactoryImpl, and changes only how decimal
 * values are made. getDecimalDataValue for a Long fills the caller's NumberDataValue, or a new
 * SQLDecimal when there is none. The one-argument string form always builds a new SQLDecimal, and
 * getNullDecimal either nulls the caller's holder in place or returns a fresh SQLDecimal. boot
 * passes its flag and properties straight to the base class. Most other members come in pairs: a
 * public method that calls the same-named DataValueFactoryImpl member through a cast to that type,
 * and a protected internal baseX method that calls it with base., which skips virtual dispatch.
 * The class declares no fields, so any state these calls share lives in DataValueFactoryImpl.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using java.lang;
using org.apache.derby.iapi.types;

namespace org.apache.derby.iapi.types;

/// <summary>
/// Declares no fields of its own and overrides only boot and two getDecimalDataValue overloads.
/// Every other request ends up in DataValueFactoryImpl, so behaviour differs from the base class
/// only for decimal creation.
/// </summary>
[SourceFile("J2SEDataValueFactory.java")]
public class J2SEDataValueFactory : DataValueFactoryImpl
{
	/// <summary>
	/// With no fields to set up, a new instance carries only what DataValueFactoryImpl's own
	/// construction gives it.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public J2SEDataValueFactory()
	{
	}

	/// <summary>
	/// Adds nothing before or after the base boot, so any StandardException raised there reaches
	/// the caller unchanged, as the Throws attribute declares.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	[Throws(new string[] { "org.apache.derby.iapi.error.StandardException" })]
	public override void boot(bool b, java.util.Properties p)
	{
		// num is 1 for true and 0 for false, so the test below rebuilds the same flag: b = true
		// gives num = 1, and 1 != 0 is true again.
		int num = (b ? 1 : 0);
		base.boot(num != 0, p);
	}

	/// <summary>
	/// Reuses the caller's holder when one is given and allocates a SQLDecimal only when ndv is
	/// null, so a loop that passes the same holder each time creates one object in total.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	[Throws(new string[] { "org.apache.derby.iapi.error.StandardException" })]
	public override NumberDataValue getDecimalDataValue(java.lang.Long l, NumberDataValue ndv)
	{
		// Held as object so that one path serves both the caller's holder and the newly built
		// SQLDecimal, with the type test below applied to either.
		object obj = ndv;
		if (obj == null)
		{
			obj = new SQLDecimal();
		}
		// A non-null ndv is already typed NumberDataValue and always passes this test, so the
		// error can only come from the object built above. A failed test throws rather than
		// returning null.
		NumberDataValue numberDataValue = obj as NumberDataValue;
		if (numberDataValue == null)
		{
			throw new java.lang.IncompatibleClassChangeError();
		}
		// Example: l = 42 with ndv null returns a new SQLDecimal holding 42. With a holder that
		// held 7, that same holder now holds 42 and is the object returned, so other references to
		// it see the change.
		numberDataValue.setValue(l);
		return numberDataValue;
	}

	/// <summary>
	/// Never reuses an object: each call returns a new SQLDecimal, parsed from the text when there
	/// is text.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	[Throws(new string[] { "org.apache.derby.iapi.error.StandardException" })]
	public override NumberDataValue getDecimalDataValue(string str)
	{
		// Only null takes the no-argument path; an empty string is not null and goes to the
		// parsing constructor like any other text.
		if (str != null)
		{
			// Example: "12.50" gives a new SQLDecimal built from that text.
			return new SQLDecimal(str);
		}
		// This is the same no-argument SQLDecimal that getNullDecimal returns when it is given no
		// holder.
		return new SQLDecimal();
	}

	/// <summary>
	/// Changes the caller's holder rather than copying it, so whoever else holds that reference
	/// also sees the null.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NumberDataValue getNullDecimal(NumberDataValue ndv)
	{
		// With no holder to reuse, the fresh no-argument SQLDecimal is the result.
		if (ndv == null)
		{
			return new SQLDecimal();
		}
		// The holder is nulled in place and returned as the same reference, which avoids an
		// allocation per call.
		ndv.setToNull();
		return ndv;
	}

	/// <summary>
	/// The body calls stop through a cast to DataValueFactoryImpl. A plain stop() here would bind
	/// to this same method and recurse without end, while the cast binds to the base-class member.
	/// </summary>
	[HideFromReflection]
	[NameSig("<accessstub>0|stop", "()V")]
	public void stop()
	{
		((DataValueFactoryImpl)this).stop();
	}

	/// <summary>
	/// base.stop is a non-virtual call, so DataValueFactoryImpl's shutdown body runs even if a
	/// class further down overrides stop.
	/// </summary>
	[HideFromJava]
	protected internal void baseStop()
	{
		// Unlike the cast in stop above, which still dispatches virtually if the base member is
		// virtual, this always reaches the base body.
		base.stop();
	}

	[HideFromReflection]
	[NameSig("<accessstub>1|getDataValue", "(ILorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getDataValue(int v, NumberDataValue numberDataValue)
	{
		// The cast makes the compiler bind to DataValueFactoryImpl's int overload instead of this
		// same method, which would otherwise call itself forever.
		return ((DataValueFactoryImpl)this).getDataValue(v, numberDataValue);
	}

	[HideFromJava]
	protected internal NumberDataValue baseGetDataValue(int v, NumberDataValue numberDataValue)
	{
		// A non-virtual call to the base int overload, which an override further down cannot
		// intercept.
		return base.getDataValue(v, numberDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>2|getDataValue", "(Ljava.lang.Integer;Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getDataValue(java.lang.Integer integer, NumberDataValue numberDataValue)
	{
		// The boxed Integer is passed on as the same reference, so a null Integer reaches
		// DataValueFactoryImpl and its code decides the outcome.
		return ((DataValueFactoryImpl)this).getDataValue(integer, numberDataValue);
	}

	[HideFromJava]
	protected internal NumberDataValue baseGetDataValue(java.lang.Integer integer, NumberDataValue numberDataValue)
	{
		// Kept apart from the int helper so the boxed and primitive overloads resolve to separate
		// base members.
		return base.getDataValue(integer, numberDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>3|getDataValue", "(CLorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getDataValue(char v, NumberDataValue numberDataValue)
	{
		// v keeps its static type char through the cast, so the char overload is chosen rather
		// than a widening to int.
		return ((DataValueFactoryImpl)this).getDataValue(v, numberDataValue);
	}

	[HideFromJava]
	protected internal NumberDataValue baseGetDataValue(char v, NumberDataValue numberDataValue)
	{
		// Reaches the char implementation in DataValueFactoryImpl directly, without virtual
		// dispatch.
		return base.getDataValue(v, numberDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>4|getDataValue", "(SLorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getDataValue(short v, NumberDataValue numberDataValue)
	{
		// The holder numberDataValue is passed through untouched; any reuse of it happens in the
		// base class.
		return ((DataValueFactoryImpl)this).getDataValue(v, numberDataValue);
	}

	[HideFromJava]
	protected internal NumberDataValue baseGetDataValue(short v, NumberDataValue numberDataValue)
	{
		// Gives subclasses and code in this assembly the base short path, whatever overrides
		// exist.
		return base.getDataValue(v, numberDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>5|getDataValue", "(Ljava.lang.Short;Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getDataValue(java.lang.Short @short, NumberDataValue numberDataValue)
	{
		// The @ prefix only lets the keyword short serve as a parameter name; the Short reference
		// is passed on unchanged.
		return ((DataValueFactoryImpl)this).getDataValue(@short, numberDataValue);
	}

	[HideFromJava]
	protected internal NumberDataValue baseGetDataValue(java.lang.Short @short, NumberDataValue numberDataValue)
	{
		// A non-virtual route to the base member for boxed Short.
		return base.getDataValue(@short, numberDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>6|getDataValue", "(BLorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getDataValue(byte v, NumberDataValue numberDataValue)
	{
		// The byte value goes to the base overload of the same C# type with no conversion.
		return ((DataValueFactoryImpl)this).getDataValue(v, numberDataValue);
	}

	[HideFromJava]
	protected internal NumberDataValue baseGetDataValue(byte v, NumberDataValue numberDataValue)
	{
		// Calls the base byte overload directly.
		return base.getDataValue(v, numberDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>7|getDataValue", "(Ljava.lang.Byte;Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getDataValue(java.lang.Byte @byte, NumberDataValue numberDataValue)
	{
		// Boxed Byte stays boxed, so the base Byte overload is chosen and not the primitive one.
		return ((DataValueFactoryImpl)this).getDataValue(@byte, numberDataValue);
	}

	[HideFromJava]
	protected internal NumberDataValue baseGetDataValue(java.lang.Byte @byte, NumberDataValue numberDataValue)
	{
		// Bypasses virtual dispatch for the boxed Byte case.
		return base.getDataValue(@byte, numberDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>8|getDataValue", "(JLorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getDataValue(long v, NumberDataValue numberDataValue)
	{
		// long goes to the base long overload, not to this class's decimal method, which takes a
		// boxed Long and two arguments of other types.
		return ((DataValueFactoryImpl)this).getDataValue(v, numberDataValue);
	}

	[HideFromJava]
	protected internal NumberDataValue baseGetDataValue(long v, NumberDataValue numberDataValue)
	{
		// A non-virtual call to the base long overload.
		return base.getDataValue(v, numberDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>9|getDataValue", "(Ljava.lang.Long;Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getDataValue(java.lang.Long l, NumberDataValue numberDataValue)
	{
		// This is DataValueFactoryImpl's getDataValue for Long, separate from the
		// getDecimalDataValue override above that also accepts a Long.
		return ((DataValueFactoryImpl)this).getDataValue(l, numberDataValue);
	}

	[HideFromJava]
	protected internal NumberDataValue baseGetDataValue(java.lang.Long l, NumberDataValue numberDataValue)
	{
		// Calls the base Long overload directly.
		return base.getDataValue(l, numberDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>10|getDataValue", "(FLorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getDataValue(float v, NumberDataValue numberDataValue)
	{
		// float keeps its own overload rather than widening to double.
		return ((DataValueFactoryImpl)this).getDataValue(v, numberDataValue);
	}

	[HideFromJava]
	protected internal NumberDataValue baseGetDataValue(float v, NumberDataValue numberDataValue)
	{
		// A non-virtual float path into DataValueFactoryImpl.
		return base.getDataValue(v, numberDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>11|getDataValue", "(Ljava.lang.Float;Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getDataValue(java.lang.Float f, NumberDataValue numberDataValue)
	{
		// The Float reference is passed unchanged, null included.
		return ((DataValueFactoryImpl)this).getDataValue(f, numberDataValue);
	}

	[HideFromJava]
	protected internal NumberDataValue baseGetDataValue(java.lang.Float f, NumberDataValue numberDataValue)
	{
		// Calls the base Float overload directly.
		return base.getDataValue(f, numberDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>12|getDataValue", "(DLorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getDataValue(double v, NumberDataValue numberDataValue)
	{
		// double reaches the base double overload.
		return ((DataValueFactoryImpl)this).getDataValue(v, numberDataValue);
	}

	[HideFromJava]
	protected internal NumberDataValue baseGetDataValue(double v, NumberDataValue numberDataValue)
	{
		// Bypasses virtual dispatch for double.
		return base.getDataValue(v, numberDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>13|getDataValue", "(Ljava.lang.Double;Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getDataValue(java.lang.Double d, NumberDataValue numberDataValue)
	{
		// The boxed Double is forwarded as the same reference.
		return ((DataValueFactoryImpl)this).getDataValue(d, numberDataValue);
	}

	[HideFromJava]
	protected internal NumberDataValue baseGetDataValue(java.lang.Double d, NumberDataValue numberDataValue)
	{
		// A non-virtual route to the base Double overload.
		return base.getDataValue(d, numberDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>14|getDecimalDataValue", "(Ljava.lang.Number;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getDecimalDataValue(java.lang.Number value)
	{
		// value is typed Number, so the one-argument base Number overload is chosen even when the
		// object at run time is a Long.
		return ((DataValueFactoryImpl)this).getDecimalDataValue(value);
	}

	[HideFromReflection]
	[NameSig("<accessstub>15|getDecimalDataValue", "(Ljava.lang.Number;Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getDecimalDataValue(java.lang.Number value, NumberDataValue resultHolder)
	{
		// Passes both the Number and the result holder to the base two-argument Number overload.
		return ((DataValueFactoryImpl)this).getDecimalDataValue(value, resultHolder);
	}

	[HideFromReflection]
	[NameSig("<accessstub>16|getDecimalDataValue", "(Ljava.lang.String;Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getDecimalDataValue(string value, NumberDataValue resultHolder)
	{
		// Unlike the one-argument string override above, which always allocates, this form with a
		// holder runs DataValueFactoryImpl's code. getDecimalDataValue("1.5") runs this class's
		// code, while getDecimalDataValue("1.5", h) runs the base class's.
		return ((DataValueFactoryImpl)this).getDecimalDataValue(value, resultHolder);
	}

	[HideFromReflection]
	[NameSig("<accessstub>17|getDataValue", "(ZLorg.apache.derby.iapi.types.BooleanDataValue;)Lorg.apache.derby.iapi.types.BooleanDataValue;")]
	public BooleanDataValue getDataValue(bool booleanValue, BooleanDataValue previousSQLBool)
	{
		// The bool and the previous BooleanDataValue pass through to the base overload.
		return ((DataValueFactoryImpl)this).getDataValue(booleanValue, previousSQLBool);
	}

	[HideFromJava]
	protected internal BooleanDataValue baseGetDataValue(bool booleanValue, BooleanDataValue previousSQLBool)
	{
		// A non-virtual call for the primitive bool case.
		return base.getDataValue(booleanValue, previousSQLBool);
	}

	[HideFromReflection]
	[NameSig("<accessstub>18|getDataValue", "(Ljava.lang.Boolean;Lorg.apache.derby.iapi.types.BooleanDataValue;)Lorg.apache.derby.iapi.types.BooleanDataValue;")]
	public BooleanDataValue getDataValue(java.lang.Boolean theValue, BooleanDataValue previousSQLBool)
	{
		// The boxed Boolean keeps its own overload, separate from bool.
		return ((DataValueFactoryImpl)this).getDataValue(theValue, previousSQLBool);
	}

	[HideFromJava]
	protected internal BooleanDataValue baseGetDataValue(java.lang.Boolean theValue, BooleanDataValue previousSQLBool)
	{
		// Calls the base Boolean overload directly.
		return base.getDataValue(theValue, previousSQLBool);
	}

	[HideFromReflection]
	[NameSig("<accessstub>19|getBitDataValue", "([B)Lorg.apache.derby.iapi.types.BitDataValue;")]
	public BitDataValue getBitDataValue(byte[] value)
	{
		// The byte array is passed as the same reference, not copied here.
		return ((DataValueFactoryImpl)this).getBitDataValue(value);
	}

	[HideFromJava]
	protected internal BitDataValue baseGetBitDataValue(byte[] value)
	{
		// A non-virtual route to the base one-argument getBitDataValue.
		return base.getBitDataValue(value);
	}

	[HideFromReflection]
	[NameSig("<accessstub>20|getBitDataValue", "([BLorg.apache.derby.iapi.types.BitDataValue;)Lorg.apache.derby.iapi.types.BitDataValue;")]
	public BitDataValue getBitDataValue(byte[] value, BitDataValue previous)
	{
		// The two-argument form also hands over the previous holder for the base class to use.
		return ((DataValueFactoryImpl)this).getBitDataValue(value, previous);
	}

	[HideFromJava]
	protected internal BitDataValue baseGetBitDataValue(byte[] value, BitDataValue previous)
	{
		// Calls the base two-argument getBitDataValue directly.
		return base.getBitDataValue(value, previous);
	}

	[HideFromReflection]
	[NameSig("<accessstub>21|getVarbitDataValue", "([BLorg.apache.derby.iapi.types.BitDataValue;)Lorg.apache.derby.iapi.types.BitDataValue;")]
	public BitDataValue getVarbitDataValue(byte[] v, BitDataValue bitDataValue)
	{
		// The varbit variant follows the same array-plus-holder shape as the bit forms.
		return ((DataValueFactoryImpl)this).getVarbitDataValue(v, bitDataValue);
	}

	[HideFromJava]
	protected internal BitDataValue baseGetVarbitDataValue(byte[] v, BitDataValue bitDataValue)
	{
		// A non-virtual call to the base getVarbitDataValue.
		return base.getVarbitDataValue(v, bitDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>22|getLongVarbitDataValue", "([BLorg.apache.derby.iapi.types.BitDataValue;)Lorg.apache.derby.iapi.types.BitDataValue;")]
	public BitDataValue getLongVarbitDataValue(byte[] v, BitDataValue bitDataValue)
	{
		// The long varbit variant forwards the array and holder unchanged.
		return ((DataValueFactoryImpl)this).getLongVarbitDataValue(v, bitDataValue);
	}

	[HideFromJava]
	protected internal BitDataValue baseGetLongVarbitDataValue(byte[] v, BitDataValue bitDataValue)
	{
		// Calls the base getLongVarbitDataValue directly.
		return base.getLongVarbitDataValue(v, bitDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>23|getBlobDataValue", "([BLorg.apache.derby.iapi.types.BitDataValue;)Lorg.apache.derby.iapi.types.BitDataValue;")]
	public BitDataValue getBlobDataValue(byte[] v, BitDataValue bitDataValue)
	{
		// The byte-array blob form; its overload is picked by the static type byte[].
		return ((DataValueFactoryImpl)this).getBlobDataValue(v, bitDataValue);
	}

	[HideFromJava]
	protected internal BitDataValue baseGetBlobDataValue(byte[] v, BitDataValue bitDataValue)
	{
		// A non-virtual route for blobs built from bytes.
		return base.getBlobDataValue(v, bitDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>24|getBlobDataValue", "(Ljava.sql.Blob;Lorg.apache.derby.iapi.types.BitDataValue;)Lorg.apache.derby.iapi.types.BitDataValue;")]
	public BitDataValue getBlobDataValue(java.sql.Blob v, BitDataValue bitDataValue)
	{
		// The java.sql.Blob form, chosen when the argument is statically a Blob rather than an
		// array.
		return ((DataValueFactoryImpl)this).getBlobDataValue(v, bitDataValue);
	}

	[HideFromJava]
	protected internal BitDataValue baseGetBlobDataValue(java.sql.Blob v, BitDataValue bitDataValue)
	{
		// Calls the base Blob overload directly.
		return base.getBlobDataValue(v, bitDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>25|getCharDataValue", "(Ljava.lang.String;)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getCharDataValue(string v)
	{
		// The one-argument char form hands over only the string.
		return ((DataValueFactoryImpl)this).getCharDataValue(v);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetCharDataValue(string v)
	{
		// A non-virtual call to the base one-argument getCharDataValue.
		return base.getCharDataValue(v);
	}

	[HideFromReflection]
	[NameSig("<accessstub>26|getCharDataValue", "(Ljava.lang.String;Lorg.apache.derby.iapi.types.StringDataValue;)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getCharDataValue(string str, StringDataValue stringDataValue)
	{
		// The string and holder are forwarded in the same order they arrive.
		return ((DataValueFactoryImpl)this).getCharDataValue(str, stringDataValue);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetCharDataValue(string str, StringDataValue stringDataValue)
	{
		// Calls the base two-argument char overload directly.
		return base.getCharDataValue(str, stringDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>27|getCharDataValue", "(Ljava.lang.String;Lorg.apache.derby.iapi.types.StringDataValue;I)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getCharDataValue(string str, StringDataValue stringDataValue, int dataValue)
	{
		// The int third argument goes through as given, so the base class alone decides what it
		// means.
		return ((DataValueFactoryImpl)this).getCharDataValue(str, stringDataValue, dataValue);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetCharDataValue(string str, StringDataValue stringDataValue, int dataValue)
	{
		// A non-virtual call to the base three-argument char overload.
		return base.getCharDataValue(str, stringDataValue, dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>28|getVarcharDataValue", "(Ljava.lang.String;)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getVarcharDataValue(string v)
	{
		// The one-argument varchar form forwards the string only.
		return ((DataValueFactoryImpl)this).getVarcharDataValue(v);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetVarcharDataValue(string v)
	{
		// Calls the base one-argument getVarcharDataValue directly.
		return base.getVarcharDataValue(v);
	}

	[HideFromReflection]
	[NameSig("<accessstub>29|getVarcharDataValue", "(Ljava.lang.String;Lorg.apache.derby.iapi.types.StringDataValue;)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getVarcharDataValue(string str, StringDataValue stringDataValue)
	{
		// The string and holder are forwarded to the base varchar overload.
		return ((DataValueFactoryImpl)this).getVarcharDataValue(str, stringDataValue);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetVarcharDataValue(string str, StringDataValue stringDataValue)
	{
		// A non-virtual route for the two-argument varchar form.
		return base.getVarcharDataValue(str, stringDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>30|getVarcharDataValue", "(Ljava.lang.String;Lorg.apache.derby.iapi.types.StringDataValue;I)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getVarcharDataValue(string str, StringDataValue stringDataValue, int dataValue)
	{
		// The int argument is passed through untouched.
		return ((DataValueFactoryImpl)this).getVarcharDataValue(str, stringDataValue, dataValue);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetVarcharDataValue(string str, StringDataValue stringDataValue, int dataValue)
	{
		// Calls the base three-argument getVarcharDataValue directly.
		return base.getVarcharDataValue(str, stringDataValue, dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>31|getLongvarcharDataValue", "(Ljava.lang.String;)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getLongvarcharDataValue(string v)
	{
		// The spelling Longvarchar, with a lower-case v, must match the base member for the cast
		// call to bind.
		return ((DataValueFactoryImpl)this).getLongvarcharDataValue(v);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetLongvarcharDataValue(string v)
	{
		// A non-virtual call to the base one-argument long varchar form.
		return base.getLongvarcharDataValue(v);
	}

	[HideFromReflection]
	[NameSig("<accessstub>32|getLongvarcharDataValue", "(Ljava.lang.String;Lorg.apache.derby.iapi.types.StringDataValue;)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getLongvarcharDataValue(string str, StringDataValue stringDataValue)
	{
		// The string and holder are forwarded unchanged.
		return ((DataValueFactoryImpl)this).getLongvarcharDataValue(str, stringDataValue);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetLongvarcharDataValue(string str, StringDataValue stringDataValue)
	{
		// Calls the base two-argument getLongvarcharDataValue directly.
		return base.getLongvarcharDataValue(str, stringDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>33|getLongvarcharDataValue", "(Ljava.lang.String;Lorg.apache.derby.iapi.types.StringDataValue;I)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getLongvarcharDataValue(string str, StringDataValue stringDataValue, int dataValue)
	{
		// The int third argument is forwarded as given.
		return ((DataValueFactoryImpl)this).getLongvarcharDataValue(str, stringDataValue, dataValue);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetLongvarcharDataValue(string str, StringDataValue stringDataValue, int dataValue)
	{
		// A non-virtual route for the three-argument long varchar form.
		return base.getLongvarcharDataValue(str, stringDataValue, dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>34|getClobDataValue", "(Ljava.lang.String;Lorg.apache.derby.iapi.types.StringDataValue;)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getClobDataValue(string v, StringDataValue stringDataValue)
	{
		// The string-based clob form, chosen when the first argument is statically a string.
		return ((DataValueFactoryImpl)this).getClobDataValue(v, stringDataValue);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetClobDataValue(string v, StringDataValue stringDataValue)
	{
		// Calls the base string clob overload directly.
		return base.getClobDataValue(v, stringDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>35|getClobDataValue", "(Ljava.sql.Clob;Lorg.apache.derby.iapi.types.StringDataValue;)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getClobDataValue(java.sql.Clob v, StringDataValue stringDataValue)
	{
		// The java.sql.Clob form, separate from the string form by the static type of v.
		return ((DataValueFactoryImpl)this).getClobDataValue(v, stringDataValue);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetClobDataValue(java.sql.Clob v, StringDataValue stringDataValue)
	{
		// A non-virtual call to the base Clob overload.
		return base.getClobDataValue(v, stringDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>36|getClobDataValue", "(Ljava.sql.Clob;Lorg.apache.derby.iapi.types.StringDataValue;I)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getClobDataValue(java.sql.Clob v, StringDataValue stringDataValue, int dataValue)
	{
		// The Clob, holder and int are forwarded in the same order.
		return ((DataValueFactoryImpl)this).getClobDataValue(v, stringDataValue, dataValue);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetClobDataValue(java.sql.Clob v, StringDataValue stringDataValue, int dataValue)
	{
		// Calls the base three-argument Clob overload directly.
		return base.getClobDataValue(v, stringDataValue, dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>37|getClobDataValue", "(Ljava.lang.String;Lorg.apache.derby.iapi.types.StringDataValue;I)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getClobDataValue(string s, StringDataValue stringDataValue, int dataValue)
	{
		// A string with an int third argument picks the base string-plus-int clob overload.
		return ((DataValueFactoryImpl)this).getClobDataValue(s, stringDataValue, dataValue);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetClobDataValue(string s, StringDataValue stringDataValue, int dataValue)
	{
		// A non-virtual route for the three-argument string clob form.
		return base.getClobDataValue(s, stringDataValue, dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>38|getDataValue", "(Ljava.sql.Date;Lorg.apache.derby.iapi.types.DateTimeDataValue;)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
	public DateTimeDataValue getDataValue(java.sql.Date v, DateTimeDataValue dateTimeDataValue)
	{
		// A java.sql.Date with a DateTimeDataValue holder selects the base Date overload.
		return ((DataValueFactoryImpl)this).getDataValue(v, dateTimeDataValue);
	}

	[HideFromJava]
	protected internal DateTimeDataValue baseGetDataValue(java.sql.Date v, DateTimeDataValue dateTimeDataValue)
	{
		// Calls the base Date overload directly.
		return base.getDataValue(v, dateTimeDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>39|getDataValue", "(Ljava.sql.Time;Lorg.apache.derby.iapi.types.DateTimeDataValue;)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
	public DateTimeDataValue getDataValue(java.sql.Time v, DateTimeDataValue dateTimeDataValue)
	{
		// java.sql.Time gets its own overload, distinct from Date by static type.
		return ((DataValueFactoryImpl)this).getDataValue(v, dateTimeDataValue);
	}

	[HideFromJava]
	protected internal DateTimeDataValue baseGetDataValue(java.sql.Time v, DateTimeDataValue dateTimeDataValue)
	{
		// A non-virtual call for Time values.
		return base.getDataValue(v, dateTimeDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>40|getDataValue", "(Ljava.sql.Timestamp;Lorg.apache.derby.iapi.types.DateTimeDataValue;)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
	public DateTimeDataValue getDataValue(java.sql.Timestamp v, DateTimeDataValue dateTimeDataValue)
	{
		// java.sql.Timestamp is forwarded together with the holder.
		return ((DataValueFactoryImpl)this).getDataValue(v, dateTimeDataValue);
	}

	[HideFromJava]
	protected internal DateTimeDataValue baseGetDataValue(java.sql.Timestamp v, DateTimeDataValue dateTimeDataValue)
	{
		// Calls the base Timestamp overload directly.
		return base.getDataValue(v, dateTimeDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>41|getDate", "(Lorg.apache.derby.iapi.types.DataValueDescriptor;)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
	public DateTimeDataValue getDate(DataValueDescriptor dateTime)
	{
		// Takes any DataValueDescriptor; what it accepts is decided in DataValueFactoryImpl.
		return ((DataValueFactoryImpl)this).getDate(dateTime);
	}

	[HideFromJava]
	protected internal DateTimeDataValue baseGetDate(DataValueDescriptor dateTime)
	{
		// A non-virtual route to the base getDate.
		return base.getDate(dateTime);
	}

	[HideFromReflection]
	[NameSig("<accessstub>42|getTimestamp", "(Lorg.apache.derby.iapi.types.DataValueDescriptor;)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
	public DateTimeDataValue getTimestamp(DataValueDescriptor date)
	{
		// The one-argument timestamp form forwards a single descriptor.
		return ((DataValueFactoryImpl)this).getTimestamp(date);
	}

	[HideFromJava]
	protected internal DateTimeDataValue baseGetTimestamp(DataValueDescriptor date)
	{
		// Calls the base one-argument getTimestamp directly.
		return base.getTimestamp(date);
	}

	[HideFromReflection]
	[NameSig("<accessstub>43|getTimestamp", "(Lorg.apache.derby.iapi.types.DataValueDescriptor;Lorg.apache.derby.iapi.types.DataValueDescriptor;)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
	public DateTimeDataValue getTimestamp(DataValueDescriptor time, DataValueDescriptor date)
	{
		// Order is kept: time goes first and date second. Swapping them here would hand each value
		// to the other parameter.
		return ((DataValueFactoryImpl)this).getTimestamp(time, date);
	}

	[HideFromJava]
	protected internal DateTimeDataValue baseGetTimestamp(DataValueDescriptor time, DataValueDescriptor date)
	{
		// A non-virtual call to the base two-argument getTimestamp, with the same argument order.
		return base.getTimestamp(time, date);
	}

	[HideFromReflection]
	[NameSig("<accessstub>44|getDataValue", "(Ljava.lang.Object;Lorg.apache.derby.iapi.types.UserDataValue;)Lorg.apache.derby.iapi.types.UserDataValue;")]
	public UserDataValue getDataValue(object obj, UserDataValue userDataValue)
	{
		// obj is statically object, so this overload is bound whatever the runtime type of the
		// value.
		return ((DataValueFactoryImpl)this).getDataValue(obj, userDataValue);
	}

	[HideFromJava]
	protected internal UserDataValue baseGetDataValue(object obj, UserDataValue userDataValue)
	{
		// Calls the base object overload directly.
		return base.getDataValue(obj, userDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>45|getDataValue", "(Lorg.apache.derby.iapi.types.RowLocation;Lorg.apache.derby.iapi.types.RefDataValue;)Lorg.apache.derby.iapi.types.RefDataValue;")]
	public RefDataValue getDataValue(RowLocation rowLocation, RefDataValue dataValue)
	{
		// The RowLocation and its RefDataValue holder pass through unchanged.
		return ((DataValueFactoryImpl)this).getDataValue(rowLocation, dataValue);
	}

	[HideFromJava]
	protected internal RefDataValue baseGetDataValue(RowLocation rowLocation, RefDataValue dataValue)
	{
		// A non-virtual route for the RowLocation overload.
		return base.getDataValue(rowLocation, dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>46|getNullInteger", "(Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getNullInteger(NumberDataValue dataValue)
	{
		// The holder is handed over so the base class can decide whether to reuse it for the null
		// integer.
		return ((DataValueFactoryImpl)this).getNullInteger(dataValue);
	}

	[HideFromJava]
	protected internal NumberDataValue baseGetNullInteger(NumberDataValue dataValue)
	{
		// Calls the base getNullInteger directly.
		return base.getNullInteger(dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>47|getNullShort", "(Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getNullShort(NumberDataValue dataValue)
	{
		// The short counterpart of getNullInteger; the holder is forwarded unchanged.
		return ((DataValueFactoryImpl)this).getNullShort(dataValue);
	}

	[HideFromJava]
	protected internal NumberDataValue baseGetNullShort(NumberDataValue dataValue)
	{
		// A non-virtual call to the base getNullShort.
		return base.getNullShort(dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>48|getNullLong", "(Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getNullLong(NumberDataValue dataValue)
	{
		// The holder reaches the base getNullLong as given.
		return ((DataValueFactoryImpl)this).getNullLong(dataValue);
	}

	[HideFromJava]
	protected internal NumberDataValue baseGetNullLong(NumberDataValue dataValue)
	{
		// Calls the base getNullLong directly.
		return base.getNullLong(dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>49|getNullByte", "(Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getNullByte(NumberDataValue dataValue)
	{
		// The holder reaches the base getNullByte as given.
		return ((DataValueFactoryImpl)this).getNullByte(dataValue);
	}

	[HideFromJava]
	protected internal NumberDataValue baseGetNullByte(NumberDataValue dataValue)
	{
		// A non-virtual route to the base getNullByte.
		return base.getNullByte(dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>50|getNullFloat", "(Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getNullFloat(NumberDataValue dataValue)
	{
		// The holder reaches the base getNullFloat as given.
		return ((DataValueFactoryImpl)this).getNullFloat(dataValue);
	}

	[HideFromJava]
	protected internal NumberDataValue baseGetNullFloat(NumberDataValue dataValue)
	{
		// Calls the base getNullFloat directly.
		return base.getNullFloat(dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>51|getNullDouble", "(Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
	public NumberDataValue getNullDouble(NumberDataValue dataValue)
	{
		// The holder reaches the base getNullDouble as given.
		return ((DataValueFactoryImpl)this).getNullDouble(dataValue);
	}

	[HideFromJava]
	protected internal NumberDataValue baseGetNullDouble(NumberDataValue dataValue)
	{
		// A non-virtual call to the base getNullDouble.
		return base.getNullDouble(dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>52|getNullBoolean", "(Lorg.apache.derby.iapi.types.BooleanDataValue;)Lorg.apache.derby.iapi.types.BooleanDataValue;")]
	public BooleanDataValue getNullBoolean(BooleanDataValue dataValue)
	{
		// A BooleanDataValue holder is forwarded for the null boolean.
		return ((DataValueFactoryImpl)this).getNullBoolean(dataValue);
	}

	[HideFromJava]
	protected internal BooleanDataValue baseGetNullBoolean(BooleanDataValue dataValue)
	{
		// Calls the base getNullBoolean directly.
		return base.getNullBoolean(dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>53|getNullBit", "(Lorg.apache.derby.iapi.types.BitDataValue;)Lorg.apache.derby.iapi.types.BitDataValue;")]
	public BitDataValue getNullBit(BitDataValue dataValue)
	{
		// A BitDataValue holder is forwarded for the null bit value.
		return ((DataValueFactoryImpl)this).getNullBit(dataValue);
	}

	[HideFromJava]
	protected internal BitDataValue baseGetNullBit(BitDataValue dataValue)
	{
		// A non-virtual route to the base getNullBit.
		return base.getNullBit(dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>54|getNullVarbit", "(Lorg.apache.derby.iapi.types.BitDataValue;)Lorg.apache.derby.iapi.types.BitDataValue;")]
	public BitDataValue getNullVarbit(BitDataValue dataValue)
	{
		// The varbit null form forwards its holder.
		return ((DataValueFactoryImpl)this).getNullVarbit(dataValue);
	}

	[HideFromJava]
	protected internal BitDataValue baseGetNullVarbit(BitDataValue dataValue)
	{
		// Calls the base getNullVarbit directly.
		return base.getNullVarbit(dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>55|getNullLongVarbit", "(Lorg.apache.derby.iapi.types.BitDataValue;)Lorg.apache.derby.iapi.types.BitDataValue;")]
	public BitDataValue getNullLongVarbit(BitDataValue dataValue)
	{
		// The long varbit null form forwards its holder.
		return ((DataValueFactoryImpl)this).getNullLongVarbit(dataValue);
	}

	[HideFromJava]
	protected internal BitDataValue baseGetNullLongVarbit(BitDataValue dataValue)
	{
		// A non-virtual call to the base getNullLongVarbit.
		return base.getNullLongVarbit(dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>56|getNullBlob", "(Lorg.apache.derby.iapi.types.BitDataValue;)Lorg.apache.derby.iapi.types.BitDataValue;")]
	public BitDataValue getNullBlob(BitDataValue dataValue)
	{
		// The blob null form forwards its holder.
		return ((DataValueFactoryImpl)this).getNullBlob(dataValue);
	}

	[HideFromJava]
	protected internal BitDataValue baseGetNullBlob(BitDataValue dataValue)
	{
		// Calls the base getNullBlob directly.
		return base.getNullBlob(dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>57|getNullChar", "(Lorg.apache.derby.iapi.types.StringDataValue;)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getNullChar(StringDataValue stringDataValue)
	{
		// The one-argument form leaves the collation choice to the base class.
		return ((DataValueFactoryImpl)this).getNullChar(stringDataValue);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetNullChar(StringDataValue stringDataValue)
	{
		// A non-virtual call to the base one-argument getNullChar.
		return base.getNullChar(stringDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>58|getNullChar", "(Lorg.apache.derby.iapi.types.StringDataValue;I)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getNullChar(StringDataValue stringDataValue, int collationType)
	{
		// collationType is passed on unchanged; its valid values are set by DataValueFactoryImpl.
		return ((DataValueFactoryImpl)this).getNullChar(stringDataValue, collationType);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetNullChar(StringDataValue stringDataValue, int collationType)
	{
		// Calls the base getNullChar that takes a collation, directly.
		return base.getNullChar(stringDataValue, collationType);
	}

	[HideFromReflection]
	[NameSig("<accessstub>59|getNullVarchar", "(Lorg.apache.derby.iapi.types.StringDataValue;)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getNullVarchar(StringDataValue stringDataValue)
	{
		// The varchar null form without a collation argument.
		return ((DataValueFactoryImpl)this).getNullVarchar(stringDataValue);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetNullVarchar(StringDataValue stringDataValue)
	{
		// A non-virtual route to the base one-argument getNullVarchar.
		return base.getNullVarchar(stringDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>60|getNullVarchar", "(Lorg.apache.derby.iapi.types.StringDataValue;I)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getNullVarchar(StringDataValue stringDataValue, int collationType)
	{
		// Forwards the holder together with collationType.
		return ((DataValueFactoryImpl)this).getNullVarchar(stringDataValue, collationType);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetNullVarchar(StringDataValue stringDataValue, int collationType)
	{
		// Calls the base two-argument getNullVarchar directly.
		return base.getNullVarchar(stringDataValue, collationType);
	}

	[HideFromReflection]
	[NameSig("<accessstub>61|getNullLongvarchar", "(Lorg.apache.derby.iapi.types.StringDataValue;)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getNullLongvarchar(StringDataValue stringDataValue)
	{
		// The long varchar null form without a collation argument.
		return ((DataValueFactoryImpl)this).getNullLongvarchar(stringDataValue);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetNullLongvarchar(StringDataValue stringDataValue)
	{
		// A non-virtual call to the base one-argument getNullLongvarchar.
		return base.getNullLongvarchar(stringDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>62|getNullLongvarchar", "(Lorg.apache.derby.iapi.types.StringDataValue;I)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getNullLongvarchar(StringDataValue stringDataValue, int collationType)
	{
		// The holder and collationType are forwarded in order.
		return ((DataValueFactoryImpl)this).getNullLongvarchar(stringDataValue, collationType);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetNullLongvarchar(StringDataValue stringDataValue, int collationType)
	{
		// Calls the base two-argument getNullLongvarchar directly.
		return base.getNullLongvarchar(stringDataValue, collationType);
	}

	[HideFromReflection]
	[NameSig("<accessstub>63|getNullClob", "(Lorg.apache.derby.iapi.types.StringDataValue;)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getNullClob(StringDataValue stringDataValue)
	{
		// The clob null form without a collation argument.
		return ((DataValueFactoryImpl)this).getNullClob(stringDataValue);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetNullClob(StringDataValue stringDataValue)
	{
		// A non-virtual route to the base one-argument getNullClob.
		return base.getNullClob(stringDataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>64|getNullClob", "(Lorg.apache.derby.iapi.types.StringDataValue;I)Lorg.apache.derby.iapi.types.StringDataValue;")]
	public StringDataValue getNullClob(StringDataValue stringDataValue, int collationType)
	{
		// The holder and collationType are forwarded in order.
		return ((DataValueFactoryImpl)this).getNullClob(stringDataValue, collationType);
	}

	[HideFromJava]
	protected internal StringDataValue baseGetNullClob(StringDataValue stringDataValue, int collationType)
	{
		// Calls the base two-argument getNullClob directly.
		return base.getNullClob(stringDataValue, collationType);
	}

	[HideFromReflection]
	[NameSig("<accessstub>65|getNullObject", "(Lorg.apache.derby.iapi.types.UserDataValue;)Lorg.apache.derby.iapi.types.UserDataValue;")]
	public UserDataValue getNullObject(UserDataValue dataValue)
	{
		// A UserDataValue holder is forwarded for the null object value.
		return ((DataValueFactoryImpl)this).getNullObject(dataValue);
	}

	[HideFromJava]
	protected internal UserDataValue baseGetNullObject(UserDataValue dataValue)
	{
		// A non-virtual call to the base getNullObject.
		return base.getNullObject(dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>66|getNullRef", "(Lorg.apache.derby.iapi.types.RefDataValue;)Lorg.apache.derby.iapi.types.RefDataValue;")]
	public RefDataValue getNullRef(RefDataValue dataValue)
	{
		// A RefDataValue holder is forwarded for the null ref value.
		return ((DataValueFactoryImpl)this).getNullRef(dataValue);
	}

	[HideFromJava]
	protected internal RefDataValue baseGetNullRef(RefDataValue dataValue)
	{
		// Calls the base getNullRef directly.
		return base.getNullRef(dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>67|getNullDate", "(Lorg.apache.derby.iapi.types.DateTimeDataValue;)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
	public DateTimeDataValue getNullDate(DateTimeDataValue dataValue)
	{
		// The date null form forwards a DateTimeDataValue holder.
		return ((DataValueFactoryImpl)this).getNullDate(dataValue);
	}

	[HideFromJava]
	protected internal DateTimeDataValue baseGetNullDate(DateTimeDataValue dataValue)
	{
		// A non-virtual route to the base getNullDate.
		return base.getNullDate(dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>68|getNullTime", "(Lorg.apache.derby.iapi.types.DateTimeDataValue;)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
	public DateTimeDataValue getNullTime(DateTimeDataValue dataValue)
	{
		// The time null form shares the DateTimeDataValue holder type with date and timestamp.
		return ((DataValueFactoryImpl)this).getNullTime(dataValue);
	}

	[HideFromJava]
	protected internal DateTimeDataValue baseGetNullTime(DateTimeDataValue dataValue)
	{
		// Calls the base getNullTime directly.
		return base.getNullTime(dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>69|getNullTimestamp", "(Lorg.apache.derby.iapi.types.DateTimeDataValue;)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
	public DateTimeDataValue getNullTimestamp(DateTimeDataValue dataValue)
	{
		// The timestamp null form forwards its holder.
		return ((DataValueFactoryImpl)this).getNullTimestamp(dataValue);
	}

	[HideFromJava]
	protected internal DateTimeDataValue baseGetNullTimestamp(DateTimeDataValue dataValue)
	{
		// A non-virtual call to the base getNullTimestamp.
		return base.getNullTimestamp(dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>70|getDateValue", "(Ljava.lang.String;Z)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
	public DateTimeDataValue getDateValue(string s, bool jdbcDateEscape)
	{
		// The text and the jdbcDateEscape flag both reach the base parser unchanged.
		return ((DataValueFactoryImpl)this).getDateValue(s, jdbcDateEscape);
	}

	[HideFromJava]
	protected internal DateTimeDataValue baseGetDateValue(string s, bool jdbcDateEscape)
	{
		// Calls the base getDateValue directly.
		return base.getDateValue(s, jdbcDateEscape);
	}

	[HideFromReflection]
	[NameSig("<accessstub>71|getTimeValue", "(Ljava.lang.String;Z)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
	public DateTimeDataValue getTimeValue(string s, bool jdbcDateEscape)
	{
		// The time parsing counterpart, with the same flag passed through.
		return ((DataValueFactoryImpl)this).getTimeValue(s, jdbcDateEscape);
	}

	[HideFromJava]
	protected internal DateTimeDataValue baseGetTimeValue(string s, bool jdbcDateEscape)
	{
		// A non-virtual route to the base getTimeValue.
		return base.getTimeValue(s, jdbcDateEscape);
	}

	[HideFromReflection]
	[NameSig("<accessstub>72|getTimestampValue", "(Ljava.lang.String;Z)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
	public DateTimeDataValue getTimestampValue(string s, bool jdbcDateEscape)
	{
		// The timestamp parsing counterpart; s and the flag are forwarded as given.
		return ((DataValueFactoryImpl)this).getTimestampValue(s, jdbcDateEscape);
	}

	[HideFromJava]
	protected internal DateTimeDataValue baseGetTimestampValue(string s, bool jdbcDateEscape)
	{
		// Calls the base getTimestampValue directly.
		return base.getTimestampValue(s, jdbcDateEscape);
	}

	[HideFromReflection]
	[NameSig("<accessstub>73|getXMLDataValue", "(Lorg.apache.derby.iapi.types.XMLDataValue;)Lorg.apache.derby.iapi.types.XMLDataValue;")]
	public XMLDataValue getXMLDataValue(XMLDataValue dataValue)
	{
		// An XMLDataValue holder is forwarded to the base class.
		return ((DataValueFactoryImpl)this).getXMLDataValue(dataValue);
	}

	[HideFromJava]
	protected internal XMLDataValue baseGetXMLDataValue(XMLDataValue dataValue)
	{
		// A non-virtual call to the base getXMLDataValue.
		return base.getXMLDataValue(dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>74|getNullXML", "(Lorg.apache.derby.iapi.types.XMLDataValue;)Lorg.apache.derby.iapi.types.XMLDataValue;")]
	public XMLDataValue getNullXML(XMLDataValue dataValue)
	{
		// The XML null form forwards its holder.
		return ((DataValueFactoryImpl)this).getNullXML(dataValue);
	}

	[HideFromJava]
	protected internal XMLDataValue baseGetNullXML(XMLDataValue dataValue)
	{
		// Calls the base getNullXML directly.
		return base.getNullXML(dataValue);
	}

	[HideFromReflection]
	[NameSig("<accessstub>75|getCharacterCollator", "(I)Ljava.text.RuleBasedCollator;")]
	public java.text.RuleBasedCollator getCharacterCollator(int machineDetachedForm)
	{
		// The int argument is forwarded unchanged to obtain a java.text.RuleBasedCollator from the
		// base class.
		return ((DataValueFactoryImpl)this).getCharacterCollator(machineDetachedForm);
	}

	[HideFromJava]
	protected internal java.text.RuleBasedCollator baseGetCharacterCollator(int machineDetachedForm)
	{
		// A non-virtual route to the base getCharacterCollator.
		return base.getCharacterCollator(machineDetachedForm);
	}

	[HideFromReflection]
	[NameSig("<accessstub>76|getNull", "(II)Lorg.apache.derby.iapi.types.DataValueDescriptor;")]
	public DataValueDescriptor getNull(int formatId, int collationType)
	{
		// formatId and collationType are forwarded in order; which holder comes back depends on
		// DataValueFactoryImpl.
		return ((DataValueFactoryImpl)this).getNull(formatId, collationType);
	}

	[HideFromJava]
	protected internal DataValueDescriptor baseGetNull(int formatId, int collationType)
	{
		// Calls the base getNull directly.
		return base.getNull(formatId, collationType);
	}

	[HideFromReflection]
	[NameSig("<accessstub>77|getNullDVDWithUCS_BASICcollation", "(I)Lorg.apache.derby.iapi.types.DataValueDescriptor;")]
	public static DataValueDescriptor getNullDVDWithUCS_BASICcollation(int formatID)
	{
		// Static, so no instance is needed and no cast is involved. The class-qualified call
		// reaches DataValueFactoryImpl's static member rather than this same-named one.
		return DataValueFactoryImpl.getNullDVDWithUCS_BASICcollation(formatID);
	}
}
