/*
 * Adds parameter metadata to the embedded callable statement it extends, and gives fixed behaviour
 * to the interface members it does not support. The constructor hands all of its arguments to
 * EmbedCallableStatement20. getParameterMetaData first runs checkStatus, then pairs getParms()
 * with the parameter types of preparedStatement in a new EmbedParameterMetaData30. The explicit
 * java.sql.CallableStatement, java.sql.PreparedStatement and java.sql.Wrapper members throw
 * AbstractMethodError as soon as they are called. IDisposable.Dispose calls close, so a C# using
 * block ends the statement through the same close path as JDBC callers.
 */
using System;
namespace org.apache.derby.impl.jdbc
{
	[global::IKVM.Attributes.SourceFile(null)]
	public class EmbedCallableStatement30 : global::org.apache.derby.impl.jdbc.EmbedCallableStatement20
	{
		
		/// <summary>
		/// Takes the connection, the SQL text and three ints, and passes all of them to the base
		/// constructor without checking or changing them. Any java.sql.SQLException from that
		/// constructor reaches the caller, and no object is returned.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::IKVM.Attributes.Throws(new string[] { "java.sql.SQLException" })]
		public EmbedCallableStatement30(global::org.apache.derby.impl.jdbc.EmbedConnection ec, global::System.String str, int i1, int i2, int i3)
			: base(ec, str, i1, i2, i3)
		{
			// Keeps this instance reachable until the base constructor has returned and this line
			// runs. It adds no state of its own.
			global::System.GC.KeepAlive(this);
		}
		
		/// <summary>
		/// Returns a new metadata object on each call, built from this statement's current
		/// parameters and types. It can return null instead of throwing, so callers must check the
		/// result before they use it.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::IKVM.Attributes.Throws(new string[] { "java.sql.SQLException" })]
		public virtual global::java.sql.ParameterMetaData getParameterMetaData()
		{
			// The status check runs before preparedStatement is read, so any SQLException it
			// raises leaves the method before metadata is built.
			checkStatus();
			// When no prepared statement is held, there are no parameter types to read. The method
			// then returns null rather than an empty metadata object.
			if (preparedStatement == null)
			{
				return null;
			}
			// getParms() supplies the parameter values and getParameterTypes() supplies the
			// declared types. Both come from the same statement at the same moment, so the
			// metadata matches the statement as it stands now, not as it was prepared. Later calls
			// build a separate object.
			return new global::org.apache.derby.impl.jdbc.EmbedParameterMetaData30(getParms(), preparedStatement.getParameterTypes());
		}
		
		/// <summary>
		/// From here on, each member is an explicit interface implementation. C# only binds it
		/// through a java.sql.CallableStatement, java.sql.PreparedStatement or java.sql.Wrapper
		/// reference, never through an EmbedCallableStatement30 reference. Each one ignores its
		/// arguments and throws AbstractMethodError, whose message is the class name, the member
		/// name and its descriptor.
		/// </summary>
		[global::IKVM.Attributes.HideFromJava]
		global::java.sql.RowId java.sql.CallableStatement.getRowId(int a)
		{
			// The descriptor (I)Ljava.sql.RowId; marks the overload that takes an int index. The
			// String overload below uses Ljava.lang.String; instead, so the message tells the
			// caller which overload was hit.
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.getRowId(I)Ljava.sql.RowId;");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		global::java.sql.RowId java.sql.CallableStatement.getRowId(global::System.String a)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.getRowId(Ljava.lang.String;)Ljava.sql.RowId;");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.CallableStatement.setRowId(global::System.String a, global::java.sql.RowId b)
		{
			// Setters by parameter name, such as this one, throw before they look at the name or
			// the value. No parameter is bound, and earlier bindings stay as they were.
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setRowId(Ljava.lang.String;Ljava.sql.RowId;)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.CallableStatement.setNString(global::System.String a, global::System.String b)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setNString(Ljava.lang.String;Ljava.lang.String;)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.CallableStatement.setNCharacterStream(global::System.String a, global::java.io.Reader b, long c)
		{
			// The long argument c is never read, so a negative or very large length is not checked
			// before the error is thrown.
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setNCharacterStream(Ljava.lang.String;Ljava.io.Reader;J)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.CallableStatement.setNClob(global::System.String a, global::java.sql.NClob b)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setNClob(Ljava.lang.String;Ljava.sql.NClob;)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.CallableStatement.setClob(global::System.String a, global::java.io.Reader b, long c)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setClob(Ljava.lang.String;Ljava.io.Reader;J)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.CallableStatement.setBlob(global::System.String a, global::java.io.InputStream b, long c)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setBlob(Ljava.lang.String;Ljava.io.InputStream;J)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.CallableStatement.setNClob(global::System.String a, global::java.io.Reader b, long c)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setNClob(Ljava.lang.String;Ljava.io.Reader;J)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		global::java.sql.NClob java.sql.CallableStatement.getNClob(int a)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.getNClob(I)Ljava.sql.NClob;");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		global::java.sql.NClob java.sql.CallableStatement.getNClob(global::System.String a)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.getNClob(Ljava.lang.String;)Ljava.sql.NClob;");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.CallableStatement.setSQLXML(global::System.String a, global::java.sql.SQLXML b)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setSQLXML(Ljava.lang.String;Ljava.sql.SQLXML;)V");
		}
		
		/// <summary>
		/// The getters for SQLXML, NClob, NString and national character streams throw in the same
		/// way, whether the parameter is given by index or by name. No value is read from the
		/// result of the call.
		/// </summary>
		[global::IKVM.Attributes.HideFromJava]
		global::java.sql.SQLXML java.sql.CallableStatement.getSQLXML(int a)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.getSQLXML(I)Ljava.sql.SQLXML;");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		global::java.sql.SQLXML java.sql.CallableStatement.getSQLXML(global::System.String a)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.getSQLXML(Ljava.lang.String;)Ljava.sql.SQLXML;");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		global::System.String java.sql.CallableStatement.getNString(int a)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.getNString(I)Ljava.lang.String;");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		global::System.String java.sql.CallableStatement.getNString(global::System.String a)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.getNString(Ljava.lang.String;)Ljava.lang.String;");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		global::java.io.Reader java.sql.CallableStatement.getNCharacterStream(int a)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.getNCharacterStream(I)Ljava.io.Reader;");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		global::java.io.Reader java.sql.CallableStatement.getNCharacterStream(global::System.String a)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.getNCharacterStream(Ljava.lang.String;)Ljava.io.Reader;");
		}
		
		/// <summary>
		/// Only the name-based getCharacterStream is listed here, and it throws
		/// AbstractMethodError. Any index-based overload comes from the base class and is not
		/// changed by this file.
		/// </summary>
		[global::IKVM.Attributes.HideFromJava]
		global::java.io.Reader java.sql.CallableStatement.getCharacterStream(global::System.String a)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.getCharacterStream(Ljava.lang.String;)Ljava.io.Reader;");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.CallableStatement.setBlob(global::System.String a, global::java.sql.Blob b)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setBlob(Ljava.lang.String;Ljava.sql.Blob;)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.CallableStatement.setClob(global::System.String a, global::java.sql.Clob b)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setClob(Ljava.lang.String;Ljava.sql.Clob;)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.CallableStatement.setAsciiStream(global::System.String a, global::java.io.InputStream b, long c)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setAsciiStream(Ljava.lang.String;Ljava.io.InputStream;J)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.CallableStatement.setBinaryStream(global::System.String a, global::java.io.InputStream b, long c)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setBinaryStream(Ljava.lang.String;Ljava.io.InputStream;J)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.CallableStatement.setCharacterStream(global::System.String a, global::java.io.Reader b, long c)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setCharacterStream(Ljava.lang.String;Ljava.io.Reader;J)V");
		}
		
		/// <summary>
		/// The stream setters without a length throw too, so neither the form with a length nor the
		/// form without one binds a value.
		/// </summary>
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.CallableStatement.setAsciiStream(global::System.String a, global::java.io.InputStream b)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setAsciiStream(Ljava.lang.String;Ljava.io.InputStream;)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.CallableStatement.setBinaryStream(global::System.String a, global::java.io.InputStream b)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setBinaryStream(Ljava.lang.String;Ljava.io.InputStream;)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.CallableStatement.setCharacterStream(global::System.String a, global::java.io.Reader b)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setCharacterStream(Ljava.lang.String;Ljava.io.Reader;)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.CallableStatement.setNCharacterStream(global::System.String a, global::java.io.Reader b)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setNCharacterStream(Ljava.lang.String;Ljava.io.Reader;)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.CallableStatement.setClob(global::System.String a, global::java.io.Reader b)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setClob(Ljava.lang.String;Ljava.io.Reader;)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.CallableStatement.setBlob(global::System.String a, global::java.io.InputStream b)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setBlob(Ljava.lang.String;Ljava.io.InputStream;)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.CallableStatement.setNClob(global::System.String a, global::java.io.Reader b)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setNClob(Ljava.lang.String;Ljava.io.Reader;)V");
		}
		
		/// <summary>
		/// The getObject overloads that take a java.lang.Class throw here. Other getObject
		/// overloads in the base class are left as they are.
		/// </summary>
		[global::IKVM.Attributes.HideFromJava]
		object java.sql.CallableStatement.getObject(int a, global::java.lang.Class b)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.getObject(ILjava.lang.Class;)Ljava.lang.Object;");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		object java.sql.CallableStatement.getObject(global::System.String a, global::java.lang.Class b)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.getObject(Ljava.lang.String;Ljava.lang.Class;)Ljava.lang.Object;");
		}
		
		/// <summary>
		/// The index-based setters that follow belong to java.sql.PreparedStatement and throw in
		/// the same way. The int index a is never checked against the parameter count, so an
		/// out-of-range index also ends in AbstractMethodError.
		/// </summary>
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.PreparedStatement.setRowId(int a, global::java.sql.RowId b)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setRowId(ILjava.sql.RowId;)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.PreparedStatement.setNString(int a, global::System.String b)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setNString(ILjava.lang.String;)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.PreparedStatement.setNCharacterStream(int a, global::java.io.Reader b, long c)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setNCharacterStream(ILjava.io.Reader;J)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.PreparedStatement.setNClob(int a, global::java.sql.NClob b)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setNClob(ILjava.sql.NClob;)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.PreparedStatement.setNClob(int a, global::java.io.Reader b, long c)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setNClob(ILjava.io.Reader;J)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.PreparedStatement.setSQLXML(int a, global::java.sql.SQLXML b)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setSQLXML(ILjava.sql.SQLXML;)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.PreparedStatement.setNCharacterStream(int a, global::java.io.Reader b)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setNCharacterStream(ILjava.io.Reader;)V");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		void java.sql.PreparedStatement.setNClob(int a, global::java.io.Reader b)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.setNClob(ILjava.io.Reader;)V");
		}
		
		/// <summary>
		/// unwrap and isWrapperFor throw instead of answering. Code that calls isWrapperFor first
		/// must also catch the error, because it will not get false back.
		/// </summary>
		[global::IKVM.Attributes.HideFromJava]
		object global::java.sql.Wrapper.unwrap(global::java.lang.Class a)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.unwrap(Ljava.lang.Class;)Ljava.lang.Object;");
		}
		
		[global::IKVM.Attributes.HideFromJava]
		bool global::java.sql.Wrapper.isWrapperFor(global::java.lang.Class a)
		{
			throw new global::java.lang.AbstractMethodError("org.apache.derby.impl.jdbc.EmbedCallableStatement30.isWrapperFor(Ljava.lang.Class;)Z");
		}
		
		/// <summary>
		/// Ties the C# disposal pattern to the JDBC close, so a using block or a direct Dispose
		/// call ends the statement in the same way as close.
		/// </summary>
		[global::IKVM.Attributes.HideFromJava]
		void global::System.IDisposable.Dispose()
		{
			// Whatever close throws comes out of Dispose unchanged, and nothing here guards
			// against Dispose being called more than once.
			close();
		}
	}
}
