/*
 * Supplies SQL data value holders by inheriting DataValueFactoryImpl, and changes only the decimal
 * handling so that DECIMAL values are created as BigIntegerDecimal objects. canSupport answers the
 * module check using the JVMInfo.qs flag alone. The three decimal overrides follow the factory's
 * reuse pattern: a caller either passes an existing holder, which is filled or set to NULL in
 * place and returned, or passes null and gets a new BigIntegerDecimal. Most other members come in
 * pairs: a public stub that calls the DataValueFactoryImpl member through a cast, and a protected
 * internal base-prefixed method that calls the parent body with base. The Number and two-argument
 * string decimal stubs and the static collation stub have no such twin, and the class declares no
 * fields of its own.
 */
using System;
using System.Runtime.CompilerServices;

namespace org.apache.derby.iapi.types
{
	/// <summary>
	/// The Implements attribute names ModuleSupportable by its dotted name, and the base list
	/// implements the same interface on the C# side; all remaining behaviour not overridden below
	/// comes from DataValueFactoryImpl.
	/// </summary>
	[global::IKVM.Attributes.Implements(new string[] {
        "org.apache.derby.iapi.services.monitor.ModuleSupportable"
    })]
	[global::IKVM.Attributes.SourceFile(null)]
	public class CDCDataValueFactory : DataValueFactoryImpl, org.apache.derby.iapi.services.monitor.ModuleSupportable
	{
		// Does no setup of its own; all initialisation is the DataValueFactoryImpl constructor's,
		// and NoInlining keeps this constructor, like the other marked methods, a separate frame
		// the JIT will not fold into its caller.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CDCDataValueFactory() : base()
		{
		}

		// The Properties argument is never read, so calls with different property sets give the
		// same answer whenever JVMInfo.qs holds the same value.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool canSupport(java.util.Properties p)
		{
			// The result is whatever JVMInfo.qs holds at the moment of the call; nothing here
			// caches or combines it with other checks.
			return org.apache.derby.iapi.services.info.JVMInfo.qs;
		}

		// Replaces the parent's Long-to-decimal method so that a newly made holder is a
		// BigIntegerDecimal; the Throws attribute declares StandardException, which here can only
		// arise from the BigIntegerDecimal constructor or setValue.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new string[]{"org.apache.derby.iapi.error.StandardException"})]
		public override NumberDataValue getDecimalDataValue(java.lang.Long l, NumberDataValue ndv)
		{
            // A non-null ndv is always kept and overwritten, whatever concrete NumberDataValue it
            // is; only a null ndv gives a new BigIntegerDecimal. Example: ndv = null and l = 42
            // returns a fresh BigIntegerDecimal holding 42, while ndv = H returns H itself, now
            // holding 42.
            NumberDataValue result = (ndv) != null ? ndv : new BigIntegerDecimal();
            // The cast to java.lang.Number selects the setValue overload that takes a Number, so
            // the Long goes in as an object rather than a primitive; what happens for a null l is
            // decided by that overload.
            result.setValue((java.lang.Number)l);
            // When a holder was passed in, the caller receives that same object back, so any
            // earlier value it held has been replaced.
            return result;
		}

		// Parses decimal text; unlike the Long overload it takes no holder and therefore allocates
		// on every call.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new string[]{"org.apache.derby.iapi.error.StandardException"})]
		public override NumberDataValue getDecimalDataValue(string str)
		{
			// Two calls with the same text give two distinct BigIntegerDecimal objects. The cast
			// on the next step picks the setValue(string) member declared on DataValueDescriptor.
			BigIntegerDecimal bigintegerdecimal = new BigIntegerDecimal();
			((DataValueDescriptor) bigintegerdecimal).setValue(str);
			// Reached only after setValue returns, so if parsing throws, the caller is never
			// handed a partly filled holder.
			return bigintegerdecimal;
		}

		// Produces a decimal holder in its SQL NULL state, recycling the caller's holder when one
		// is supplied.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override NumberDataValue getNullDecimal(NumberDataValue ndv)
		{
			// A null argument means there is no holder to recycle.
			if ((ndv) == null)
			{
				// The new holder is returned as constructed; setToNull is called only on the
				// branch that reuses a caller's holder.
				return new BigIntegerDecimal();
			}
			((DataValueDescriptor) ndv).setToNull();
			// The same object comes back after setToNull, keeping its concrete type even if it is
			// not a BigIntegerDecimal. Example: a holder that held 7 is returned as the same
			// holder, now NULL.
			return ndv;
		}

        // Public boot entry; the NameSig descriptor (ZLjava.util.Properties;)V reads as a boolean
        // (Z) and a Properties object, returning void (V). Casting this to DataValueFactoryImpl
        // binds the call to the parent's boot member rather than to this same-named stub, which
        // would otherwise call itself without end; if the parent member is virtual, dispatch still
        // reaches the most derived override. HideFromReflection keeps the stub out of the members
        // reflection reports.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>0|boot", "(ZLjava.util.Properties;)V")]
		public void boot(Boolean param0, java.util.Properties param1)
		{
			((DataValueFactoryImpl) this).boot(param0, param1);
		}

        // base.boot always runs DataValueFactoryImpl's own body with no virtual dispatch, so a
        // subclass overriding boot can still reach the parent's version here. HideFromJava keeps
        // it off the Java-visible surface, and protected internal limits callers to subclasses and
        // this assembly.
        [global::IKVM.Attributes.HideFromJava]
		protected internal void baseBoot(Boolean param0, java.util.Properties param1)
		{
			// Unlike the public stub, this call can never come back into a subclass override.
			base.boot(param0, param1);
		}

        // Forwards stop, descriptor ()V with no arguments and no result, to the parent member by
        // the same cast route as boot.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>1|stop", "()V")]
		public void stop()
		{
			((DataValueFactoryImpl) this).stop();
		}

        // Lets a subclass that overrides stop still run the parent's stop body directly.
        [global::IKVM.Attributes.HideFromJava]
		protected internal void baseStop()
		{
			base.stop();
		}

        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>2|getDataValue", "(ILorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getDataValue(Int32 param0, NumberDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDataValue(param0, param1);
		}

        // C# overload resolution on the Int32 parameter keeps this call on the parent's
        // primitive-int overload, not the java.lang.Integer one below.
        [global::IKVM.Attributes.HideFromJava]
		protected internal NumberDataValue baseGetDataValue(Int32 param0, NumberDataValue param1)
		{
			return base.getDataValue(param0, param1);
		}

        // The descriptor's Ljava.lang.Integer; marks an object reference, which is what separates
        // this stub from the Int32 one above although both share the Java name getDataValue.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>3|getDataValue", "(Ljava.lang.Integer;Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getDataValue(java.lang.Integer param0, NumberDataValue param1)
		{
			// Passing a literal null as the first argument from C# would be ambiguous among the
			// boxed-number overloads, so callers must give a typed reference.
			return ((DataValueFactoryImpl) this).getDataValue(param0, param1);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal NumberDataValue baseGetDataValue(java.lang.Integer param0, NumberDataValue param1)
		{
			return base.getDataValue(param0, param1);
		}

        // C marks a Java char; the Char goes to the parent as is, and any conversion into a number
        // holder is done there.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>4|getDataValue", "(CLorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getDataValue(Char param0, NumberDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDataValue(param0, param1);
		}

        // Direct route to the parent's char overload, bypassing any subclass override.
        [global::IKVM.Attributes.HideFromJava]
		protected internal NumberDataValue baseGetDataValue(Char param0, NumberDataValue param1)
		{
			return base.getDataValue(param0, param1);
		}

        // S marks a Java short; forwarded unchanged with its holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>5|getDataValue", "(SLorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getDataValue(Int16 param0, NumberDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDataValue(param0, param1);
		}

        // Reaches the parent's short body without virtual dispatch.
        [global::IKVM.Attributes.HideFromJava]
		protected internal NumberDataValue baseGetDataValue(Int16 param0, NumberDataValue param1)
		{
			return base.getDataValue(param0, param1);
		}

        // Boxed short variant, distinct from the Int16 stub by its reference parameter type.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>6|getDataValue", "(Ljava.lang.Short;Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getDataValue(java.lang.Short param0, NumberDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDataValue(param0, param1);
		}

        // Parent body for the boxed short, called with base.
        [global::IKVM.Attributes.HideFromJava]
		protected internal NumberDataValue baseGetDataValue(java.lang.Short param0, NumberDataValue param1)
		{
			return base.getDataValue(param0, param1);
		}

        // B marks a Java byte, typed here as Byte; the value is handed on without conversion in
        // this class.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>7|getDataValue", "(BLorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getDataValue(Byte param0, NumberDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDataValue(param0, param1);
		}

        // Direct call of the parent's byte overload.
        [global::IKVM.Attributes.HideFromJava]
		protected internal NumberDataValue baseGetDataValue(Byte param0, NumberDataValue param1)
		{
			return base.getDataValue(param0, param1);
		}

        // Boxed byte variant, forwarded with its holder to the parent.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>8|getDataValue", "(Ljava.lang.Byte;Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getDataValue(java.lang.Byte param0, NumberDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDataValue(param0, param1);
		}

        // Parent body for the boxed byte, reached with base.
        [global::IKVM.Attributes.HideFromJava]
		protected internal NumberDataValue baseGetDataValue(java.lang.Byte param0, NumberDataValue param1)
		{
			return base.getDataValue(param0, param1);
		}

        // J marks a Java long; this primitive form is forwarded unchanged.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>9|getDataValue", "(JLorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getDataValue(Int64 param0, NumberDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDataValue(param0, param1);
		}

        // Direct call of the parent's primitive long overload.
        [global::IKVM.Attributes.HideFromJava]
		protected internal NumberDataValue baseGetDataValue(Int64 param0, NumberDataValue param1)
		{
			return base.getDataValue(param0, param1);
		}

        // Boxed Long for a general number holder; this is a different overload from
        // getDecimalDataValue(Long, ...) above, and only that decimal one is overridden here, so
        // this one keeps the parent's choice of holder type.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>10|getDataValue", "(Ljava.lang.Long;Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getDataValue(java.lang.Long param0, NumberDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDataValue(param0, param1);
		}

        // Parent body for the boxed Long, called without virtual dispatch.
        [global::IKVM.Attributes.HideFromJava]
		protected internal NumberDataValue baseGetDataValue(java.lang.Long param0, NumberDataValue param1)
		{
			return base.getDataValue(param0, param1);
		}

        // F marks a Java float; passed on as a Single with its holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>11|getDataValue", "(FLorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getDataValue(Single param0, NumberDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDataValue(param0, param1);
		}

        // Direct call of the parent's float overload.
        [global::IKVM.Attributes.HideFromJava]
		protected internal NumberDataValue baseGetDataValue(Single param0, NumberDataValue param1)
		{
			return base.getDataValue(param0, param1);
		}

        // Boxed float variant, kept apart from the Single stub by its reference type.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>12|getDataValue", "(Ljava.lang.Float;Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getDataValue(java.lang.Float param0, NumberDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDataValue(param0, param1);
		}

        // Parent body for the boxed float, reached with base.
        [global::IKVM.Attributes.HideFromJava]
		protected internal NumberDataValue baseGetDataValue(java.lang.Float param0, NumberDataValue param1)
		{
			return base.getDataValue(param0, param1);
		}

        // D marks a Java double; forwarded unchanged.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>13|getDataValue", "(DLorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getDataValue(Double param0, NumberDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDataValue(param0, param1);
		}

        // Direct call of the parent's double overload.
        [global::IKVM.Attributes.HideFromJava]
		protected internal NumberDataValue baseGetDataValue(Double param0, NumberDataValue param1)
		{
			return base.getDataValue(param0, param1);
		}

        // Boxed double variant forwarded with its holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>14|getDataValue", "(Ljava.lang.Double;Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getDataValue(java.lang.Double param0, NumberDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDataValue(param0, param1);
		}

        // Parent body for the boxed double.
        [global::IKVM.Attributes.HideFromJava]
		protected internal NumberDataValue baseGetDataValue(java.lang.Double param0, NumberDataValue param1)
		{
			return base.getDataValue(param0, param1);
		}

        // One-argument decimal stub for any java.lang.Number. Neither Number overload is
        // overridden in this class, so both keep the parent's behaviour, and neither has a
        // base-prefixed twin.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>15|getDecimalDataValue", "(Ljava.lang.Number;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getDecimalDataValue(java.lang.Number param0)
		{
			return ((DataValueFactoryImpl) this).getDecimalDataValue(param0);
		}

        // Number with a holder; the holder and value go to the parent as is.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>16|getDecimalDataValue", "(Ljava.lang.Number;Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getDecimalDataValue(java.lang.Number param0, NumberDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDecimalDataValue(param0, param1);
		}

        // Two-argument string form, separate from the one-argument getDecimalDataValue(string)
        // overridden above; only that one-argument form is certain to return a fresh
        // BigIntegerDecimal.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>17|getDecimalDataValue", "(Ljava.lang.String;Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getDecimalDataValue(string param0, NumberDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDecimalDataValue(param0, param1);
		}

        // Z marks a Java boolean; result type here is BooleanDataValue rather than
        // NumberDataValue, which is what lets this overload share the name getDataValue.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>18|getDataValue", "(ZLorg.apache.derby.iapi.types.BooleanDataValue;)Lorg.apache.derby.iapi.types.BooleanDataValue;")]
		public BooleanDataValue getDataValue(Boolean param0, BooleanDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDataValue(param0, param1);
		}

        // Direct call of the parent's primitive boolean overload.
        [global::IKVM.Attributes.HideFromJava]
		protected internal BooleanDataValue baseGetDataValue(Boolean param0, BooleanDataValue param1)
		{
			return base.getDataValue(param0, param1);
		}

        // Boxed Boolean variant forwarded with its holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>19|getDataValue", "(Ljava.lang.Boolean;Lorg.apache.derby.iapi.types.BooleanDataValue;)Lorg.apache.derby.iapi.types.BooleanDataValue;")]
		public BooleanDataValue getDataValue(java.lang.Boolean param0, BooleanDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDataValue(param0, param1);
		}

        // Parent body for the boxed Boolean.
        [global::IKVM.Attributes.HideFromJava]
		protected internal BooleanDataValue baseGetDataValue(java.lang.Boolean param0, BooleanDataValue param1)
		{
			return base.getDataValue(param0, param1);
		}

        // [B in the descriptor is a Java byte array; this and the following bit-value stubs hand
        // the Byte[] to the parent untouched, so whether the array is copied is settled there.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>20|getBitDataValue", "([B)Lorg.apache.derby.iapi.types.BitDataValue;")]
		public BitDataValue getBitDataValue(Byte[] param0)
		{
			return ((DataValueFactoryImpl) this).getBitDataValue(param0);
		}

        // Direct call of the parent's single-argument bit builder.
        [global::IKVM.Attributes.HideFromJava]
		protected internal BitDataValue baseGetBitDataValue(Byte[] param0)
		{
			return base.getBitDataValue(param0);
		}

        // Bit value with a holder to refill, forwarded unchanged.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>21|getBitDataValue", "([BLorg.apache.derby.iapi.types.BitDataValue;)Lorg.apache.derby.iapi.types.BitDataValue;")]
		public BitDataValue getBitDataValue(Byte[] param0, BitDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getBitDataValue(param0, param1);
		}

        // Parent body for the two-argument bit form.
        [global::IKVM.Attributes.HideFromJava]
		protected internal BitDataValue baseGetBitDataValue(Byte[] param0, BitDataValue param1)
		{
			return base.getBitDataValue(param0, param1);
		}

        // Varying-length bit form; same array-and-holder pattern as getBitDataValue.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>22|getVarbitDataValue", "([BLorg.apache.derby.iapi.types.BitDataValue;)Lorg.apache.derby.iapi.types.BitDataValue;")]
		public BitDataValue getVarbitDataValue(Byte[] param0, BitDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getVarbitDataValue(param0, param1);
		}

        // Reaches the parent's varbit body with base.
        [global::IKVM.Attributes.HideFromJava]
		protected internal BitDataValue baseGetVarbitDataValue(Byte[] param0, BitDataValue param1)
		{
			return base.getVarbitDataValue(param0, param1);
		}

        // Long varying bit form, forwarded with its holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>23|getLongVarbitDataValue", "([BLorg.apache.derby.iapi.types.BitDataValue;)Lorg.apache.derby.iapi.types.BitDataValue;")]
		public BitDataValue getLongVarbitDataValue(Byte[] param0, BitDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getLongVarbitDataValue(param0, param1);
		}

        // Parent body for the long varbit form.
        [global::IKVM.Attributes.HideFromJava]
		protected internal BitDataValue baseGetLongVarbitDataValue(Byte[] param0, BitDataValue param1)
		{
			return base.getLongVarbitDataValue(param0, param1);
		}

        // Blob from a byte array. A literal null first argument from C# would be ambiguous between
        // this and the java.sql.Blob overload below.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>24|getBlobDataValue", "([BLorg.apache.derby.iapi.types.BitDataValue;)Lorg.apache.derby.iapi.types.BitDataValue;")]
		public BitDataValue getBlobDataValue(Byte[] param0, BitDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getBlobDataValue(param0, param1);
		}

        // Direct call of the parent's byte-array blob overload.
        [global::IKVM.Attributes.HideFromJava]
		protected internal BitDataValue baseGetBlobDataValue(Byte[] param0, BitDataValue param1)
		{
			return base.getBlobDataValue(param0, param1);
		}

        // Blob from a java.sql.Blob object rather than bytes; forwarded with its holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>25|getBlobDataValue", "(Ljava.sql.Blob;Lorg.apache.derby.iapi.types.BitDataValue;)Lorg.apache.derby.iapi.types.BitDataValue;")]
		public BitDataValue getBlobDataValue(java.sql.Blob param0, BitDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getBlobDataValue(param0, param1);
		}

        // Parent body for the Blob-object form.
        [global::IKVM.Attributes.HideFromJava]
		protected internal BitDataValue baseGetBlobDataValue(java.sql.Blob param0, BitDataValue param1)
		{
			return base.getBlobDataValue(param0, param1);
		}

        // One-argument char form; string stubs from here on return StringDataValue and pass their
        // arguments through without trimming or padding in this class.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>26|getCharDataValue", "(Ljava.lang.String;)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getCharDataValue(string param0)
		{
			return ((DataValueFactoryImpl) this).getCharDataValue(param0);
		}

        // Direct call of the parent's one-argument char overload.
        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetCharDataValue(string param0)
		{
			return base.getCharDataValue(param0);
		}

        // Char with a holder to refill.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>27|getCharDataValue", "(Ljava.lang.String;Lorg.apache.derby.iapi.types.StringDataValue;)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getCharDataValue(string param0, StringDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getCharDataValue(param0, param1);
		}

        // Parent body for the two-argument char form.
        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetCharDataValue(string param0, StringDataValue param1)
		{
			return base.getCharDataValue(param0, param1);
		}

        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>28|getCharDataValue", "(Ljava.lang.String;Lorg.apache.derby.iapi.types.StringDataValue;I)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getCharDataValue(string param0, StringDataValue param1, Int32 param2)
		{
			return ((DataValueFactoryImpl) this).getCharDataValue(param0, param1, param2);
		}

        // Parent body for the three-argument char form.
        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetCharDataValue(string param0, StringDataValue param1, Int32 param2)
		{
			return base.getCharDataValue(param0, param1, param2);
		}

        // Varchar counterpart of the char stubs, one-argument form.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>29|getVarcharDataValue", "(Ljava.lang.String;)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getVarcharDataValue(string param0)
		{
			return ((DataValueFactoryImpl) this).getVarcharDataValue(param0);
		}

        // Direct call of the parent's one-argument varchar overload.
        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetVarcharDataValue(string param0)
		{
			return base.getVarcharDataValue(param0);
		}

        // Varchar with a holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>30|getVarcharDataValue", "(Ljava.lang.String;Lorg.apache.derby.iapi.types.StringDataValue;)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getVarcharDataValue(string param0, StringDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getVarcharDataValue(param0, param1);
		}

        // Parent body for the two-argument varchar form.
        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetVarcharDataValue(string param0, StringDataValue param1)
		{
			return base.getVarcharDataValue(param0, param1);
		}

        // Varchar with a holder and trailing int, all passed through.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>31|getVarcharDataValue", "(Ljava.lang.String;Lorg.apache.derby.iapi.types.StringDataValue;I)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getVarcharDataValue(string param0, StringDataValue param1, Int32 param2)
		{
			return ((DataValueFactoryImpl) this).getVarcharDataValue(param0, param1, param2);
		}

        // Parent body for the three-argument varchar form.
        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetVarcharDataValue(string param0, StringDataValue param1, Int32 param2)
		{
			return base.getVarcharDataValue(param0, param1, param2);
		}

        // Long varchar, one-argument form.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>32|getLongvarcharDataValue", "(Ljava.lang.String;)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getLongvarcharDataValue(string param0)
		{
			return ((DataValueFactoryImpl) this).getLongvarcharDataValue(param0);
		}

        // Direct call of the parent's one-argument long varchar overload.
        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetLongvarcharDataValue(string param0)
		{
			return base.getLongvarcharDataValue(param0);
		}

        // Long varchar with a holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>33|getLongvarcharDataValue", "(Ljava.lang.String;Lorg.apache.derby.iapi.types.StringDataValue;)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getLongvarcharDataValue(string param0, StringDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getLongvarcharDataValue(param0, param1);
		}

        // Parent body for the two-argument long varchar form.
        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetLongvarcharDataValue(string param0, StringDataValue param1)
		{
			return base.getLongvarcharDataValue(param0, param1);
		}

        // Long varchar with holder and trailing int.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>34|getLongvarcharDataValue", "(Ljava.lang.String;Lorg.apache.derby.iapi.types.StringDataValue;I)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getLongvarcharDataValue(string param0, StringDataValue param1, Int32 param2)
		{
			return ((DataValueFactoryImpl) this).getLongvarcharDataValue(param0, param1, param2);
		}

        // Parent body for the three-argument long varchar form.
        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetLongvarcharDataValue(string param0, StringDataValue param1, Int32 param2)
		{
			return base.getLongvarcharDataValue(param0, param1, param2);
		}

        // Clob from a string with a holder. Passing a literal null first from C# would not
        // compile, since it fits both this and the java.sql.Clob overload equally well.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>35|getClobDataValue", "(Ljava.lang.String;Lorg.apache.derby.iapi.types.StringDataValue;)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getClobDataValue(string param0, StringDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getClobDataValue(param0, param1);
		}

        // Direct call of the parent's string clob overload.
        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetClobDataValue(string param0, StringDataValue param1)
		{
			return base.getClobDataValue(param0, param1);
		}

        // Clob from a java.sql.Clob object with a holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>36|getClobDataValue", "(Ljava.sql.Clob;Lorg.apache.derby.iapi.types.StringDataValue;)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getClobDataValue(java.sql.Clob param0, StringDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getClobDataValue(param0, param1);
		}

        // Parent body for the Clob-object form.
        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetClobDataValue(java.sql.Clob param0, StringDataValue param1)
		{
			return base.getClobDataValue(param0, param1);
		}

        // Clob object with a trailing int; the int is passed through unread.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>37|getClobDataValue", "(Ljava.sql.Clob;Lorg.apache.derby.iapi.types.StringDataValue;I)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getClobDataValue(java.sql.Clob param0, StringDataValue param1, Int32 param2)
		{
			return ((DataValueFactoryImpl) this).getClobDataValue(param0, param1, param2);
		}

        // Parent body for the Clob-plus-int form.
        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetClobDataValue(java.sql.Clob param0, StringDataValue param1, Int32 param2)
		{
			return base.getClobDataValue(param0, param1, param2);
		}

        // String clob with a trailing int, the fourth getClobDataValue shape; the first
        // parameter's type alone separates it from the Clob-plus-int stub.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>38|getClobDataValue", "(Ljava.lang.String;Lorg.apache.derby.iapi.types.StringDataValue;I)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getClobDataValue(string param0, StringDataValue param1, Int32 param2)
		{
			return ((DataValueFactoryImpl) this).getClobDataValue(param0, param1, param2);
		}

        // Parent body for the string-plus-int clob form.
        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetClobDataValue(string param0, StringDataValue param1, Int32 param2)
		{
			return base.getClobDataValue(param0, param1, param2);
		}

        // Date-time stubs begin; this one takes a java.sql.Date. A literal null first argument
        // would be ambiguous among the Date, Time and Timestamp overloads.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>39|getDataValue", "(Ljava.sql.Date;Lorg.apache.derby.iapi.types.DateTimeDataValue;)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
		public DateTimeDataValue getDataValue(java.sql.Date param0, DateTimeDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDataValue(param0, param1);
		}

        // Direct call of the parent's Date overload.
        [global::IKVM.Attributes.HideFromJava]
		protected internal DateTimeDataValue baseGetDataValue(java.sql.Date param0, DateTimeDataValue param1)
		{
			return base.getDataValue(param0, param1);
		}

        // java.sql.Time with a DateTimeDataValue holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>40|getDataValue", "(Ljava.sql.Time;Lorg.apache.derby.iapi.types.DateTimeDataValue;)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
		public DateTimeDataValue getDataValue(java.sql.Time param0, DateTimeDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDataValue(param0, param1);
		}

        // Parent body for the Time form.
        [global::IKVM.Attributes.HideFromJava]
		protected internal DateTimeDataValue baseGetDataValue(java.sql.Time param0, DateTimeDataValue param1)
		{
			return base.getDataValue(param0, param1);
		}

        // java.sql.Timestamp with a holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>41|getDataValue", "(Ljava.sql.Timestamp;Lorg.apache.derby.iapi.types.DateTimeDataValue;)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
		public DateTimeDataValue getDataValue(java.sql.Timestamp param0, DateTimeDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDataValue(param0, param1);
		}

        // Parent body for the Timestamp form.
        [global::IKVM.Attributes.HideFromJava]
		protected internal DateTimeDataValue baseGetDataValue(java.sql.Timestamp param0, DateTimeDataValue param1)
		{
			return base.getDataValue(param0, param1);
		}

        // Builds a date from an existing DataValueDescriptor; the conversion rules are the
        // parent's.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>42|getDate", "(Lorg.apache.derby.iapi.types.DataValueDescriptor;)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
		public DateTimeDataValue getDate(DataValueDescriptor param0)
		{
			return ((DataValueFactoryImpl) this).getDate(param0);
		}

        // Direct call of the parent's getDate.
        [global::IKVM.Attributes.HideFromJava]
		protected internal DateTimeDataValue baseGetDate(DataValueDescriptor param0)
		{
			return base.getDate(param0);
		}

        // One-descriptor timestamp builder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>43|getTimestamp", "(Lorg.apache.derby.iapi.types.DataValueDescriptor;)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
		public DateTimeDataValue getTimestamp(DataValueDescriptor param0)
		{
			return ((DataValueFactoryImpl) this).getTimestamp(param0);
		}

        // Parent body for the one-descriptor timestamp.
        [global::IKVM.Attributes.HideFromJava]
		protected internal DateTimeDataValue baseGetTimestamp(DataValueDescriptor param0)
		{
			return base.getTimestamp(param0);
		}

        // Two-descriptor timestamp builder; argument order is kept as given.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>44|getTimestamp", "(Lorg.apache.derby.iapi.types.DataValueDescriptor;Lorg.apache.derby.iapi.types.DataValueDescriptor;)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
		public DateTimeDataValue getTimestamp(DataValueDescriptor param0, DataValueDescriptor param1)
		{
			return ((DataValueFactoryImpl) this).getTimestamp(param0, param1);
		}

        // Parent body for the two-descriptor timestamp.
        [global::IKVM.Attributes.HideFromJava]
		protected internal DateTimeDataValue baseGetTimestamp(DataValueDescriptor param0, DataValueDescriptor param1)
		{
			return base.getTimestamp(param0, param1);
		}

        // Takes any object, described as java.lang.Object; a C# value type passed here is boxed
        // before the call.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>45|getDataValue", "(Ljava.lang.Object;Lorg.apache.derby.iapi.types.UserDataValue;)Lorg.apache.derby.iapi.types.UserDataValue;")]
		public UserDataValue getDataValue(object param0, UserDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDataValue(param0, param1);
		}

        // Parent body for the object-to-user-value form.
        [global::IKVM.Attributes.HideFromJava]
		protected internal UserDataValue baseGetDataValue(object param0, UserDataValue param1)
		{
			return base.getDataValue(param0, param1);
		}

        // Wraps a RowLocation in a RefDataValue holder via the parent.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>46|getDataValue", "(Lorg.apache.derby.iapi.types.RowLocation;Lorg.apache.derby.iapi.types.RefDataValue;)Lorg.apache.derby.iapi.types.RefDataValue;")]
		public RefDataValue getDataValue(RowLocation param0, RefDataValue param1)
		{
			return ((DataValueFactoryImpl) this).getDataValue(param0, param1);
		}

        // Parent body for the RowLocation form.
        [global::IKVM.Attributes.HideFromJava]
		protected internal RefDataValue baseGetDataValue(RowLocation param0, RefDataValue param1)
		{
			return base.getDataValue(param0, param1);
		}

        // Null-holder stubs start here; each hands its holder to the parent getNull method of the
        // same name, and getNullDecimal is the only one of that family overridden in this class.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>47|getNullInteger", "(Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getNullInteger(NumberDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullInteger(param0);
		}

        // Direct call of the parent's getNullInteger.
        [global::IKVM.Attributes.HideFromJava]
		protected internal NumberDataValue baseGetNullInteger(NumberDataValue param0)
		{
			return base.getNullInteger(param0);
		}

        // Null short holder via the parent.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>48|getNullShort", "(Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getNullShort(NumberDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullShort(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal NumberDataValue baseGetNullShort(NumberDataValue param0)
		{
			return base.getNullShort(param0);
		}

        // Null long holder via the parent.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>49|getNullLong", "(Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getNullLong(NumberDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullLong(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal NumberDataValue baseGetNullLong(NumberDataValue param0)
		{
			return base.getNullLong(param0);
		}

        // Null byte holder via the parent.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>50|getNullByte", "(Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getNullByte(NumberDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullByte(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal NumberDataValue baseGetNullByte(NumberDataValue param0)
		{
			return base.getNullByte(param0);
		}

        // Null float holder via the parent.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>51|getNullFloat", "(Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getNullFloat(NumberDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullFloat(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal NumberDataValue baseGetNullFloat(NumberDataValue param0)
		{
			return base.getNullFloat(param0);
		}

        // Null double holder via the parent.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>52|getNullDouble", "(Lorg.apache.derby.iapi.types.NumberDataValue;)Lorg.apache.derby.iapi.types.NumberDataValue;")]
		public NumberDataValue getNullDouble(NumberDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullDouble(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal NumberDataValue baseGetNullDouble(NumberDataValue param0)
		{
			return base.getNullDouble(param0);
		}

        // Null boolean holder; typed on BooleanDataValue.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>53|getNullBoolean", "(Lorg.apache.derby.iapi.types.BooleanDataValue;)Lorg.apache.derby.iapi.types.BooleanDataValue;")]
		public BooleanDataValue getNullBoolean(BooleanDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullBoolean(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal BooleanDataValue baseGetNullBoolean(BooleanDataValue param0)
		{
			return base.getNullBoolean(param0);
		}

        // Null bit holder, typed on BitDataValue like the three that follow.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>54|getNullBit", "(Lorg.apache.derby.iapi.types.BitDataValue;)Lorg.apache.derby.iapi.types.BitDataValue;")]
		public BitDataValue getNullBit(BitDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullBit(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal BitDataValue baseGetNullBit(BitDataValue param0)
		{
			return base.getNullBit(param0);
		}

        // Null varbit holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>55|getNullVarbit", "(Lorg.apache.derby.iapi.types.BitDataValue;)Lorg.apache.derby.iapi.types.BitDataValue;")]
		public BitDataValue getNullVarbit(BitDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullVarbit(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal BitDataValue baseGetNullVarbit(BitDataValue param0)
		{
			return base.getNullVarbit(param0);
		}

        // Null long varbit holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>56|getNullLongVarbit", "(Lorg.apache.derby.iapi.types.BitDataValue;)Lorg.apache.derby.iapi.types.BitDataValue;")]
		public BitDataValue getNullLongVarbit(BitDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullLongVarbit(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal BitDataValue baseGetNullLongVarbit(BitDataValue param0)
		{
			return base.getNullLongVarbit(param0);
		}

        // Null blob holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>57|getNullBlob", "(Lorg.apache.derby.iapi.types.BitDataValue;)Lorg.apache.derby.iapi.types.BitDataValue;")]
		public BitDataValue getNullBlob(BitDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullBlob(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal BitDataValue baseGetNullBlob(BitDataValue param0)
		{
			return base.getNullBlob(param0);
		}

        // Null char holder, one-argument form.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>58|getNullChar", "(Lorg.apache.derby.iapi.types.StringDataValue;)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getNullChar(StringDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullChar(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetNullChar(StringDataValue param0)
		{
			return base.getNullChar(param0);
		}

        // Null char holder with a trailing int passed through unchanged.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>59|getNullChar", "(Lorg.apache.derby.iapi.types.StringDataValue;I)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getNullChar(StringDataValue param0, Int32 param1)
		{
			return ((DataValueFactoryImpl) this).getNullChar(param0, param1);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetNullChar(StringDataValue param0, Int32 param1)
		{
			return base.getNullChar(param0, param1);
		}

        // Null varchar holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>60|getNullVarchar", "(Lorg.apache.derby.iapi.types.StringDataValue;)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getNullVarchar(StringDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullVarchar(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetNullVarchar(StringDataValue param0)
		{
			return base.getNullVarchar(param0);
		}

        // Null varchar with trailing int.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>61|getNullVarchar", "(Lorg.apache.derby.iapi.types.StringDataValue;I)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getNullVarchar(StringDataValue param0, Int32 param1)
		{
			return ((DataValueFactoryImpl) this).getNullVarchar(param0, param1);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetNullVarchar(StringDataValue param0, Int32 param1)
		{
			return base.getNullVarchar(param0, param1);
		}

        // Null long varchar holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>62|getNullLongvarchar", "(Lorg.apache.derby.iapi.types.StringDataValue;)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getNullLongvarchar(StringDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullLongvarchar(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetNullLongvarchar(StringDataValue param0)
		{
			return base.getNullLongvarchar(param0);
		}

        // Null long varchar with trailing int.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>63|getNullLongvarchar", "(Lorg.apache.derby.iapi.types.StringDataValue;I)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getNullLongvarchar(StringDataValue param0, Int32 param1)
		{
			return ((DataValueFactoryImpl) this).getNullLongvarchar(param0, param1);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetNullLongvarchar(StringDataValue param0, Int32 param1)
		{
			return base.getNullLongvarchar(param0, param1);
		}

        // Null clob holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>64|getNullClob", "(Lorg.apache.derby.iapi.types.StringDataValue;)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getNullClob(StringDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullClob(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetNullClob(StringDataValue param0)
		{
			return base.getNullClob(param0);
		}

        // Null clob with trailing int.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>65|getNullClob", "(Lorg.apache.derby.iapi.types.StringDataValue;I)Lorg.apache.derby.iapi.types.StringDataValue;")]
		public StringDataValue getNullClob(StringDataValue param0, Int32 param1)
		{
			return ((DataValueFactoryImpl) this).getNullClob(param0, param1);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal StringDataValue baseGetNullClob(StringDataValue param0, Int32 param1)
		{
			return base.getNullClob(param0, param1);
		}

        // Null user-object holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>66|getNullObject", "(Lorg.apache.derby.iapi.types.UserDataValue;)Lorg.apache.derby.iapi.types.UserDataValue;")]
		public UserDataValue getNullObject(UserDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullObject(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal UserDataValue baseGetNullObject(UserDataValue param0)
		{
			return base.getNullObject(param0);
		}

        // Null ref holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>67|getNullRef", "(Lorg.apache.derby.iapi.types.RefDataValue;)Lorg.apache.derby.iapi.types.RefDataValue;")]
		public RefDataValue getNullRef(RefDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullRef(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal RefDataValue baseGetNullRef(RefDataValue param0)
		{
			return base.getNullRef(param0);
		}

        // Null date holder; the three date-time null stubs all take a DateTimeDataValue.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>68|getNullDate", "(Lorg.apache.derby.iapi.types.DateTimeDataValue;)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
		public DateTimeDataValue getNullDate(DateTimeDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullDate(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal DateTimeDataValue baseGetNullDate(DateTimeDataValue param0)
		{
			return base.getNullDate(param0);
		}

        // Null time holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>69|getNullTime", "(Lorg.apache.derby.iapi.types.DateTimeDataValue;)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
		public DateTimeDataValue getNullTime(DateTimeDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullTime(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal DateTimeDataValue baseGetNullTime(DateTimeDataValue param0)
		{
			return base.getNullTime(param0);
		}

        // Null timestamp holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>70|getNullTimestamp", "(Lorg.apache.derby.iapi.types.DateTimeDataValue;)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
		public DateTimeDataValue getNullTimestamp(DateTimeDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullTimestamp(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal DateTimeDataValue baseGetNullTimestamp(DateTimeDataValue param0)
		{
			return base.getNullTimestamp(param0);
		}

        // Date parsed from a string plus a boolean flag (Z); both go to the parent unchanged.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>71|getDateValue", "(Ljava.lang.String;Z)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
		public DateTimeDataValue getDateValue(string param0, Boolean param1)
		{
			return ((DataValueFactoryImpl) this).getDateValue(param0, param1);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal DateTimeDataValue baseGetDateValue(string param0, Boolean param1)
		{
			return base.getDateValue(param0, param1);
		}

        // Time parsed from a string and flag.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>72|getTimeValue", "(Ljava.lang.String;Z)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
		public DateTimeDataValue getTimeValue(string param0, Boolean param1)
		{
			return ((DataValueFactoryImpl) this).getTimeValue(param0, param1);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal DateTimeDataValue baseGetTimeValue(string param0, Boolean param1)
		{
			return base.getTimeValue(param0, param1);
		}

        // Timestamp parsed from a string and flag.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>73|getTimestampValue", "(Ljava.lang.String;Z)Lorg.apache.derby.iapi.types.DateTimeDataValue;")]
		public DateTimeDataValue getTimestampValue(string param0, Boolean param1)
		{
			return ((DataValueFactoryImpl) this).getTimestampValue(param0, param1);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal DateTimeDataValue baseGetTimestampValue(string param0, Boolean param1)
		{
			return base.getTimestampValue(param0, param1);
		}

        // XML holder built from an existing XMLDataValue via the parent.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>74|getXMLDataValue", "(Lorg.apache.derby.iapi.types.XMLDataValue;)Lorg.apache.derby.iapi.types.XMLDataValue;")]
		public XMLDataValue getXMLDataValue(XMLDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getXMLDataValue(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal XMLDataValue baseGetXMLDataValue(XMLDataValue param0)
		{
			return base.getXMLDataValue(param0);
		}

        // Null XML holder.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>75|getNullXML", "(Lorg.apache.derby.iapi.types.XMLDataValue;)Lorg.apache.derby.iapi.types.XMLDataValue;")]
		public XMLDataValue getNullXML(XMLDataValue param0)
		{
			return ((DataValueFactoryImpl) this).getNullXML(param0);
		}

        [global::IKVM.Attributes.HideFromJava]
		protected internal XMLDataValue baseGetNullXML(XMLDataValue param0)
		{
			return base.getNullXML(param0);
		}

        // Returns a java.text.RuleBasedCollator chosen by the parent from the int argument.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>76|getCharacterCollator", "(I)Ljava.text.RuleBasedCollator;")]
		public java.text.RuleBasedCollator getCharacterCollator(Int32 param0)
		{
			return ((DataValueFactoryImpl) this).getCharacterCollator(param0);
		}

        // Direct call of the parent's collator lookup.
        [global::IKVM.Attributes.HideFromJava]
		protected internal java.text.RuleBasedCollator baseGetCharacterCollator(Int32 param0)
		{
			return base.getCharacterCollator(param0);
		}

        // General null builder taking two ints and returning the broad DataValueDescriptor type
        // rather than a specific holder interface.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>77|getNull", "(II)Lorg.apache.derby.iapi.types.DataValueDescriptor;")]
		public DataValueDescriptor getNull(Int32 param0, Int32 param1)
		{
			return ((DataValueFactoryImpl) this).getNull(param0, param1);
		}

        // Parent body for the two-int null builder.
        [global::IKVM.Attributes.HideFromJava]
		protected internal DataValueDescriptor baseGetNull(Int32 param0, Int32 param1)
		{
			return base.getNull(param0, param1);
		}

        // Static, so no cast is needed and the call goes straight to DataValueFactoryImpl's static
        // member; there is no base-prefixed twin because a static call has no virtual dispatch to
        // bypass.
        [global::IKVM.Attributes.HideFromReflection, global::IKVM.Attributes.NameSig("<accessstub>78|getNullDVDWithUCS_BASICcollation", "(I)Lorg.apache.derby.iapi.types.DataValueDescriptor;")]
		public static DataValueDescriptor getNullDVDWithUCS_BASICcollation(Int32 param0)
		{
			return DataValueFactoryImpl.getNullDVDWithUCS_BASICcollation(param0);
		}
	}
}
