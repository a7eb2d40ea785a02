/*
 * Gives NetworkServerControlImpl typed static entry points into Derby engine classes (version
 * info, Monitor, JMX management, authentication, messages, property and string utilities) by
 * binding each Java member through IKVM's ByteCodeHelper on first use. Each helper checks its
 * static field for null, does the lookup once and caches the handle or Class there, then invokes
 * it, so later calls skip the lookup. Several helpers share the name li and differ only in
 * parameter types, so the argument types at a call site decide which Derby member runs. The nested
 * classes wrap server work as java.security privileged actions: opening sockets, creating a
 * ClientThread, interrupting threads, loading version info, and finding Monitor modules or
 * services. Each action holds the server or names passed to its constructor and exposes a typed
 * run plus the interface's object-returning run.
 */
using System;

namespace org.apache.derby.impl.drda {
    public sealed partial class NetworkServerControlImpl : java.lang.Object {
        /// <summary>
        /// Binds ProductVersionHolder.getProductName the first time and caches the handle in jp;
        /// every call then invokes it on holder and returns the name. With one object argument this
        /// overload is chosen over the other li overloads below.
        /// </summary>
        internal static string li(object holder) {
            if ((object)jp == null) {
                jp = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, string>>(5, "org.apache.derby.iapi.services.info.ProductVersionHolder", "getProductName", "()Ljava.lang.String;", lj());
            }
            return jp.Invoke(holder);
        }

        /// <summary>
        /// Binds ProductVersionHolder.getVersionBuildString(boolean) once into jq and passes
        /// withDebug straight through, returning the built version string.
        /// </summary>
        internal static string li(object holder, bool withDebug) {
            if ((object)jq == null) {
                jq = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, bool, string>>(5, "org.apache.derby.iapi.services.info.ProductVersionHolder", "getVersionBuildString", "(Z)Ljava.lang.String;", lj());
            }
            return jq.Invoke(holder, withDebug);
        }

        /// <summary>
        /// Returns the major version from ProductVersionHolder; sm, sn and so have the same shape
        /// and differ only in the bound member and the field caching its handle (jr, js, jt).
        /// </summary>
        internal static int sm(object holder) {
            if ((object)jr == null) {
                jr = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, int>>(5, "org.apache.derby.iapi.services.info.ProductVersionHolder", "getMajorVersion", "()I", lj());
            }
            return jr.Invoke(holder);
        }

        internal static int sn(object holder) {
            if ((object)js == null) {
                js = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, int>>(5, "org.apache.derby.iapi.services.info.ProductVersionHolder", "getMinorVersion", "()I", lj());
            }
            return js.Invoke(holder);
        }

        internal static int so(object holder) {
            if ((object)jt == null) {
                jt = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, int>>(5, "org.apache.derby.iapi.services.info.ProductVersionHolder", "getDrdaMaintVersion", "()I", lj());
            }
            return jt.Invoke(holder);
        }

        /// <summary>
        /// The build number comes back as a string, not an int, as the bound descriptor's return
        /// type shows.
        /// </summary>
        internal static string sp(object holder) {
            if ((object)ju == null) {
                ju = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, string>>(5, "org.apache.derby.iapi.services.info.ProductVersionHolder", "getBuildNumber", "()Ljava.lang.String;", lj());
            }
            return ju.Invoke(holder);
        }

        /// <summary>
        /// Static call into Monitor.logMessage: there is no instance argument, so the handle is a
        /// void-returning MHV taking only the message.
        /// </summary>
        internal static void sd(string message) {
            if ((object)jv == null) {
                jv = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MHV<string>>(6, "org.apache.derby.iapi.services.monitor.Monitor", "logMessage", "(Ljava.lang.String;)V", lj());
            }
            jv.Invoke(message);
        }

        /// <summary>
        /// Resolves the DRDAServerStarter Class by name once through DynamicClassLiteral and caches
        /// it in jw; sg, sh, si, sj, sk and sl do the same for other classes.
        /// </summary>
        internal static java.lang.Class sf() {
            if ((object)jw == null) {
                jw = IKVM.Runtime.ByteCodeHelper.DynamicClassLiteral("org.apache.derby.iapi.jdbc.DRDAServerStarter", lj());
            }
            return jw;
        }

        /// <summary>
        /// The parameterless li overload invokes DRDAServerStarter's no-argument constructor and
        /// returns the new instance as object; callers pass it back as starter to the two li
        /// overloads that follow.
        /// </summary>
        internal static object li() {
            if ((object)jx == null) {
                jx = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object>>(8, "org.apache.derby.iapi.jdbc.DRDAServerStarter", "<init>", "()V", lj());
            }
            return jx.Invoke();
        }

        /// <summary>
        /// Calls setStartInfo on a starter obtained from li(); address, port and console are
        /// forwarded unchanged.
        /// </summary>
        internal static void li(object starter, java.net.InetAddress address, int port, java.io.PrintWriter console) {
            if ((object)jy == null) {
                jy = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MHV<object, java.net.InetAddress, int, java.io.PrintWriter>>(5, "org.apache.derby.iapi.jdbc.DRDAServerStarter", "setStartInfo", "(Ljava.net.InetAddress;ILjava.io.PrintWriter;)V", lj());
            }
            jy.Invoke(starter, address, port, console);
        }

        /// <summary>
        /// Invokes DRDAServerStarter.boot(boolean, Properties) on starter. Both this and li(object,
        /// string, object[]) take three arguments, so the static type of the second argument
        /// decides between booting and localized message lookup.
        /// </summary>
        internal static void li(object starter, bool create, java.util.Properties properties) {
            if ((object)jz == null) {
                jz = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MHV<object, bool, java.util.Properties>>(5, "org.apache.derby.iapi.jdbc.DRDAServerStarter", "boot", "(ZLjava.util.Properties;)V", lj());
            }
            jz.Invoke(starter, create, properties);
        }

        /// <summary>
        /// Returns Monitor.getStream() typed as object; sq takes that value to obtain its
        /// PrintWriter.
        /// </summary>
        internal static object su() {
            if ((object)ka == null) {
                ka = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object>>(6, "org.apache.derby.iapi.services.monitor.Monitor", "getStream", "()Lorg.apache.derby.iapi.services.stream.HeaderPrintWriter;", lj());
            }
            return ka.Invoke();
        }

        /// <summary>
        /// Binds the interface member HeaderPrintWriter.getPrintWriter; the writer is received as
        /// object because its Derby type is not named in these signatures.
        /// </summary>
        internal static java.io.PrintWriter sq(object headerWriter) {
            if ((object)kb == null) {
                kb = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, java.io.PrintWriter>>(9, "org.apache.derby.iapi.services.stream.HeaderPrintWriter", "getPrintWriter", "()Ljava.io.PrintWriter;", lj());
            }
            return kb.Invoke(headerWriter);
        }

        internal static java.lang.Class sg() {
            if ((object)kc == null) {
                kc = IKVM.Runtime.ByteCodeHelper.DynamicClassLiteral("org.apache.derby.iapi.services.jmx.ManagementService", lj());
            }
            return kc;
        }

        internal static java.lang.Class sh() {
            if ((object)kd == null) {
                kd = IKVM.Runtime.ByteCodeHelper.DynamicClassLiteral("org.apache.derby.iapi.services.info.Version", lj());
            }
            return kd;
        }

        /// <summary>
        /// Constructs a Version from a ProductVersionHolder and a permission name. Overload
        /// caution: li(string, string) builds a SystemPermission, so a first argument statically
        /// typed string selects that one; and li(object, object) unregisters an MBean, so the
        /// second argument must be typed string to reach this constructor.
        /// </summary>
        internal static object li(object holder, string permissionName) {
            if ((object)ke == null) {
                ke = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, string, object>>(8, "org.apache.derby.iapi.services.info.Version", "<init>", "(Lorg.apache.derby.iapi.services.info.ProductVersionHolder;Ljava.lang.String;)V", lj());
            }
            return ke.Invoke(holder, permissionName);
        }

        internal static java.lang.Class si() {
            if ((object)kf == null) {
                kf = IKVM.Runtime.ByteCodeHelper.DynamicClassLiteral("org.apache.derby.mbeans.VersionMBean", lj());
            }
            return kf;
        }

        /// <summary>
        /// Registers bean under beanInterface with the given key properties through
        /// ManagementService.registerMBean and returns the registration object; keep that value to
        /// pass to the two-argument li(object, object) when unregistering.
        /// </summary>
        internal static object li(object managementService, object bean, java.lang.Class beanInterface, string keyProperties) {
            if ((object)kg == null) {
                kg = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, object, java.lang.Class, string, object>>(9, "org.apache.derby.iapi.services.jmx.ManagementService", "registerMBean", "(Ljava.lang.Object;Ljava.lang.Class;Ljava.lang.String;)Ljava.lang.Object;", lj());
            }
            return kg.Invoke(managementService, bean, beanInterface, keyProperties);
        }

        /// <summary>
        /// Passes the object returned by the registering li overload to
        /// ManagementService.unregisterMBean.
        /// </summary>
        internal static void li(object managementService, object registration) {
            if ((object)kh == null) {
                kh = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MHV<object, object>>(9, "org.apache.derby.iapi.services.jmx.ManagementService", "unregisterMBean", "(Ljava.lang.Object;)V", lj());
            }
            kh.Invoke(managementService, registration);
        }

        /// <summary>
        /// Maps a message identifier to its SQL state through
        /// StandardException.getSQLStateFromIdentifier.
        /// </summary>
        internal static string se(string messageId) {
            if ((object)ki == null) {
                ki = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<string, string>>(6, "org.apache.derby.iapi.error.StandardException", "getSQLStateFromIdentifier", "(Ljava.lang.String;)Ljava.lang.String;", lj());
            }
            return ki.Invoke(messageId);
        }

        internal static java.lang.Class sj() {
            if ((object)kj == null) {
                kj = IKVM.Runtime.ByteCodeHelper.DynamicClassLiteral("org.apache.derby.iapi.jdbc.AuthenticationService", lj());
            }
            return kj;
        }

        /// <summary>
        /// Returns the boolean from AuthenticationService.authenticate for databaseName and the
        /// connection properties in info.
        /// </summary>
        internal static bool li(object authenticationService, string databaseName, java.util.Properties info) {
            if ((object)kk == null) {
                kk = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, string, java.util.Properties, bool>>(9, "org.apache.derby.iapi.jdbc.AuthenticationService", "authenticate", "(Ljava.lang.String;Ljava.util.Properties;)Z", lj());
            }
            return kk.Invoke(authenticationService, databaseName, info);
        }

        /// <summary>
        /// Static MessageService.getTextMessage. The three-argument li(object, string, object[])
        /// below differs in that it formats through a LocalizedResource instance.
        /// </summary>
        internal static string li(string messageId, object[] arguments) {
            if ((object)kl == null) {
                kl = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<string, object[], string>>(6, "org.apache.derby.iapi.services.i18n.MessageService", "getTextMessage", "(Ljava.lang.String;[Ljava.lang.Object;)Ljava.lang.String;", lj());
            }
            return kl.Invoke(messageId, arguments);
        }

        /// <summary>
        /// Builds, but does not throw, a SQLException from a message id and arguments via
        /// Util.generateCsSQLException; the caller decides whether to throw it.
        /// </summary>
        internal static java.sql.SQLException sv(string messageId, object[] arguments) {
            if ((object)km == null) {
                km = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<string, object[], java.sql.SQLException>>(6, "org.apache.derby.impl.jdbc.Util", "generateCsSQLException", "(Ljava.lang.String;[Ljava.lang.Object;)Ljava.sql.SQLException;", lj());
            }
            return km.Invoke(messageId, arguments);
        }

        internal static java.lang.Class sk() {
            if ((object)kn == null) {
                kn = IKVM.Runtime.ByteCodeHelper.DynamicClassLiteral("org.apache.derby.security.SystemPermission", lj());
            }
            return kn;
        }

        /// <summary>
        /// Constructs a SystemPermission from a name and actions string and returns it as object;
        /// chosen over li(object, string) only when both arguments are statically typed string.
        /// </summary>
        internal static object li(string name, string actions) {
            if ((object)ko == null) {
                ko = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<string, string, object>>(8, "org.apache.derby.security.SystemPermission", "<init>", "(Ljava.lang.String;Ljava.lang.String;)V", lj());
            }
            return ko.Invoke(name, actions);
        }

        internal static string li(object localizedResource, string key, object[] arguments) {
            if ((object)kp == null) {
                kp = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, string, object[], string>>(5, "org.apache.derby.iapi.tools.i18n.LocalizedResource", "getTextMessage", "(Ljava.lang.String;[Ljava.lang.Object;)Ljava.lang.String;", lj());
            }
            return kp.Invoke(localizedResource, key, arguments);
        }

        /// <summary>
        /// Gets the StandardException carried by a SQLException via getArgumentFerry; ss and st
        /// then read its message id and argument array from the returned object.
        /// </summary>
        internal static object li(java.sql.SQLException exception) {
            if ((object)kq == null) {
                kq = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<java.sql.SQLException, object>>(6, "org.apache.derby.iapi.error.StandardException", "getArgumentFerry", "(Ljava.sql.SQLException;)Lorg.apache.derby.iapi.error.StandardException;", lj());
            }
            return kq.Invoke(exception);
        }

        /// <summary>
        /// Returns the Locale held by the given LocalizedResource.
        /// </summary>
        internal static java.util.Locale sr(object localizedResource) {
            if ((object)kr == null) {
                kr = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, java.util.Locale>>(5, "org.apache.derby.iapi.tools.i18n.LocalizedResource", "getLocale", "()Ljava.util.Locale;", lj());
            }
            return kr.Invoke(localizedResource);
        }

        internal static string ss(object standardException) {
            if ((object)ks == null) {
                ks = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, string>>(5, "org.apache.derby.iapi.error.StandardException", "getMessageId", "()Ljava.lang.String;", lj());
            }
            return ks.Invoke(standardException);
        }

        internal static object[] st(object standardException) {
            if ((object)kt == null) {
                kt = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, object[]>>(5, "org.apache.derby.iapi.error.StandardException", "getArguments", "()[Ljava.lang.Object;", lj());
            }
            return kt.Invoke(standardException);
        }

        /// <summary>
        /// Wraps stream in a LocalizedOutput obtained from the resource and returns it typed as
        /// object.
        /// </summary>
        internal static object li(object localizedResource, java.io.OutputStream stream) {
            if ((object)ku == null) {
                ku = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<object, java.io.OutputStream, object>>(5, "org.apache.derby.iapi.tools.i18n.LocalizedResource", "getNewOutput", "(Ljava.io.OutputStream;)Lorg.apache.derby.iapi.tools.i18n.LocalizedOutput;", lj());
            }
            return ku.Invoke(localizedResource, stream);
        }

        /// <summary>
        /// Compares two strings with StringUtil.SQLEqualsIgnoreCase and returns its result.
        /// </summary>
        internal static bool sw(string first, string second) {
            if ((object)kv == null) {
                kv = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<string, string, bool>>(6, "org.apache.derby.iapi.util.StringUtil", "SQLEqualsIgnoreCase", "(Ljava.lang.String;Ljava.lang.String;)Z", lj());
            }
            return kv.Invoke(first, second);
        }

        /// <summary>
        /// Reads a system property through PropertyUtil.getSystemProperty, passing defaultValue
        /// along with the key.
        /// </summary>
        internal static string sx(string key, string defaultValue) {
            if ((object)kw == null) {
                kw = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<string, string, string>>(6, "org.apache.derby.iapi.services.property.PropertyUtil", "getSystemProperty", "(Ljava.lang.String;Ljava.lang.String;)Ljava.lang.String;", lj());
            }
            return kw.Invoke(key, defaultValue);
        }

        internal static java.lang.Class sl() {
            if ((object)kx == null) {
                kx = IKVM.Runtime.ByteCodeHelper.DynamicClassLiteral("org.apache.derby.iapi.services.info.ProductVersionHolder", lj());
            }
            return kx;
        }

        /// <summary>
        /// Privileged action whose typed run returns the ServerSocket produced by kz for the held
        /// server; the explicit interface run returns the same value as object to meet the
        /// PrivilegedExceptionAction contract.
        /// </summary>
        internal class m : java.lang.Object, java.security.PrivilegedExceptionAction {
            internal NetworkServerControlImpl server;

            internal m(NetworkServerControlImpl server) {
                this.server = server;
            }

            public virtual java.net.ServerSocket run() {
                return NetworkServerControlImpl.kz(server);
            }

            object java.security.PrivilegedExceptionAction.run() {
                return run();
            }
        }

        internal class n : java.lang.Object, java.security.PrivilegedExceptionAction {
            internal NetworkServerControlImpl server;

            internal n(NetworkServerControlImpl server) {
                this.server = server;
            }

            /// <summary>
            /// The static ClientThread.cp call completes before la(server) and lb(server) are
            /// evaluated and the new ClientThread is constructed from them.
            /// </summary>
            public virtual ClientThread run() {
                ClientThread.cp();
                return new ClientThread(NetworkServerControlImpl.la(server), NetworkServerControlImpl.lb(server));
            }

            object java.security.PrivilegedExceptionAction.run() {
                return run();
            }
        }

        internal class o : java.lang.Object, java.security.PrivilegedAction {
            internal ClientThread clientThread;
            internal NetworkServerControlImpl server;

            internal o(NetworkServerControlImpl server, ClientThread clientThread) {
                this.server = server;
                this.clientThread = clientThread;
            }

            /// <summary>
            /// Interrupts the thread returned by lc(server) only when it is non-null, then always
            /// interrupts clientThread. Returns null because the declared result type is Void.
            /// </summary>
            public virtual java.lang.Void run() {
                if ((object)NetworkServerControlImpl.lc(server) != null) {
                    NetworkServerControlImpl.lc(server).interrupt();
                }
                clientThread.interrupt();
                return null;
            }

            object java.security.PrivilegedAction.run() {
                return run();
            }
        }

        internal class p : java.lang.Object, java.security.PrivilegedAction {
            internal DRDAConnThread connThread;
            internal NetworkServerControlImpl server;

            internal p(NetworkServerControlImpl server, DRDAConnThread connThread) {
                this.server = server;
                this.connThread = connThread;
            }

            /// <summary>
            /// Interrupts connThread and returns null as the Void result.
            /// </summary>
            public virtual java.lang.Void run() {
                connThread.interrupt();
                return null;
            }

            object java.security.PrivilegedAction.run() {
                return run();
            }
        }

        /// <summary>
        /// Output stream whose write(int), flush and close are empty. FilterOutputStream routes
        /// write(byte[]) and write(byte[], int, int) through write(int), so every byte is dropped,
        /// and closing this wrapper leaves the wrapped stream open.
        /// </summary>
        internal class q : java.io.FilterOutputStream {
            internal NetworkServerControlImpl server;

            internal q(NetworkServerControlImpl server, java.io.OutputStream stream) : base(stream) {
                this.server = server;
            }

            public override void write(int value) {
            }

            public override void flush() {
            }

            public override void close() {
            }
        }

        internal class u : java.lang.Object, java.security.PrivilegedExceptionAction {
            internal NetworkServerControlImpl server;

            internal u(NetworkServerControlImpl server) {
                this.server = server;
            }

            /// <summary>
            /// Opens a client socket to ld(server) and lg(server). When ld(server) is null,
            /// lf(server) is first resolved with InetAddress.getByName and the result handed to
            /// le(server); every branch below then reads ld(server) again.
            /// </summary>
            public virtual java.net.Socket run() {
                if ((object)NetworkServerControlImpl.ld(server) == null) {
                    NetworkServerControlImpl.le(server, java.net.InetAddress.getByName(NetworkServerControlImpl.lf(server)));
                }
                javax.net.ssl.SSLSocket basicSocket;
                string[] protocols;
                // getSSLMode picks the factory: 1 uses NaiveTrustManager's factory, 2 the default
                // SSLSocketFactory, and 0 or any other value a plain socket from the default
                // SocketFactory with no protocol filtering or handshake.
                switch (server.getSSLMode()) {
                case 1:
                    basicSocket = (javax.net.ssl.SSLSocket)NaiveTrustManager.getSocketFactory().createSocket(NetworkServerControlImpl.ld(server), NetworkServerControlImpl.lg(server));
                    try {
                        // The enabled protocol list is passed through lh(server) and the result
                        // set back before startHandshake, so the handshake offers only the
                        // returned protocols. If any of these three steps throws, the socket is
                        // closed, a close failure is ignored, and the first exception is rethrown,
                        // so no half-set-up socket is returned.
                        protocols = NetworkServerControlImpl.lh(server, basicSocket.getEnabledProtocols());
                        basicSocket.setEnabledProtocols(protocols);
                        basicSocket.startHandshake();
                    } catch {
                        try { basicSocket.close(); } catch { }
                        throw;
                    }
                    return basicSocket;
                case 2:
                    // Same sequence as mode 1, but with the platform default SSL socket factory.
                    javax.net.ssl.SSLSocket peerSocket = (javax.net.ssl.SSLSocket)javax.net.ssl.SSLSocketFactory.getDefault().createSocket(NetworkServerControlImpl.ld(server), NetworkServerControlImpl.lg(server));
                    try {
                        protocols = NetworkServerControlImpl.lh(server, peerSocket.getEnabledProtocols());
                        peerSocket.setEnabledProtocols(protocols);
                        peerSocket.startHandshake();
                    } catch {
                        try { peerSocket.close(); } catch { }
                        throw;
                    }
                    return peerSocket;
                case 0:
                default:
                    return javax.net.SocketFactory.getDefault().createSocket(NetworkServerControlImpl.ld(server), NetworkServerControlImpl.lg(server));
                }
            }

            object java.security.PrivilegedExceptionAction.run() {
                return run();
            }
        }

        /// <summary>
        /// Privileged action that opens the net.properties resource and builds a
        /// ProductVersionHolder from it.
        /// </summary>
        internal class v : java.lang.Object, java.security.PrivilegedExceptionAction {
            internal NetworkServerControlImpl server;
            internal static IKVM.Runtime.MH<java.io.InputStream, object> getFromMyEnvHandle;
            private static ikvm.@internal.CallerID callerId;

            internal v(NetworkServerControlImpl server) {
                this.server = server;
            }

            public virtual object run() {
                // The leading slash makes the path absolute instead of relative to this class's
                // package; getResourceAsStream returns null when the resource is absent, and that
                // null is passed on unchanged.
                java.io.InputStream stream = getClass().getResourceAsStream("/org/apache/derby/info/net.properties");
                return getProductVersionHolderFromMyEnv(stream);
            }

            /// <summary>
            /// Binds the static ProductVersionHolder.getProductVersionHolderFromMyEnv once, using
            /// this class's own CallerID from getCallerId rather than the outer lj().
            /// </summary>
            internal static object getProductVersionHolderFromMyEnv(java.io.InputStream stream) {
                if ((object)getFromMyEnvHandle == null) {
                    getFromMyEnvHandle = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<java.io.InputStream, object>>(6, "org.apache.derby.iapi.services.info.ProductVersionHolder", "getProductVersionHolderFromMyEnv", "(Ljava.io.InputStream;)Lorg.apache.derby.iapi.services.info.ProductVersionHolder;", getCallerId());
                }
                return getFromMyEnvHandle.Invoke(stream);
            }

            /// <summary>
            /// Lazily creates one Caller instance for this class and reuses it; w and x below each
            /// keep their own Caller type and static cache in the same way.
            /// </summary>
            internal static ikvm.@internal.CallerID getCallerId() {
                if ((object)callerId == null) {
                    callerId = new Caller();
                }
                return callerId;
            }

            internal sealed class Caller : ikvm.@internal.CallerID {
                internal Caller() {
                }
            }
        }

        /// <summary>
        /// Privileged action that returns Monitor.getSystemModule(moduleName) as object.
        /// </summary>
        internal sealed class w : java.lang.Object, java.security.PrivilegedAction {
            internal string moduleName;
            internal static IKVM.Runtime.MH<string, object> getSystemModuleHandle;
            private static ikvm.@internal.CallerID callerId;

            internal w(string moduleName) {
                this.moduleName = moduleName;
            }

            public object run() {
                return getSystemModule(moduleName);
            }

            internal static object getSystemModule(string name) {
                if ((object)getSystemModuleHandle == null) {
                    getSystemModuleHandle = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<string, object>>(6, "org.apache.derby.iapi.services.monitor.Monitor", "getSystemModule", "(Ljava.lang.String;)Ljava.lang.Object;", getCallerId());
                }
                return getSystemModuleHandle.Invoke(name);
            }

            internal static ikvm.@internal.CallerID getCallerId() {
                if ((object)callerId == null) {
                    callerId = new Caller();
                }
                return callerId;
            }

            internal sealed class Caller : ikvm.@internal.CallerID {
                internal Caller() {
                }
            }
        }

        /// <summary>
        /// Privileged action that looks up a service through Monitor.findService by factory
        /// interface name and service name and returns the result as object.
        /// </summary>
        internal sealed class x : java.lang.Object, java.security.PrivilegedAction {
            internal string factoryInterface;
            internal string serviceName;
            internal static IKVM.Runtime.MH<string, string, object> findServiceHandle;
            private static ikvm.@internal.CallerID callerId;

            internal x(string factoryInterface, string serviceName) {
                this.factoryInterface = factoryInterface;
                this.serviceName = serviceName;
            }

            public object run() {
                return findService(factoryInterface, serviceName);
            }

            /// <summary>
            /// Both arguments go to findService in the order the constructor stored them: factory
            /// interface first, then service name.
            /// </summary>
            internal static object findService(string factory, string name) {
                if ((object)findServiceHandle == null) {
                    findServiceHandle = IKVM.Runtime.ByteCodeHelper.DynamicBinderMemberLookup<IKVM.Runtime.MH<string, string, object>>(6, "org.apache.derby.iapi.services.monitor.Monitor", "findService", "(Ljava.lang.String;Ljava.lang.String;)Ljava.lang.Object;", getCallerId());
                }
                return findServiceHandle.Invoke(factory, name);
            }

            internal static ikvm.@internal.CallerID getCallerId() {
                if ((object)callerId == null) {
                    callerId = new Caller();
                }
                return callerId;
            }

            internal sealed class Caller : ikvm.@internal.CallerID {
                internal Caller() {
                }
            }
        }

        /// <summary>
        /// Empty CallerID subclass with only an internal constructor.
        /// </summary>
        private sealed class bg : ikvm.@internal.CallerID {
            internal bg() {
            }
        }
    }
}
