/*
 * Exercises the Android bindings for the com.mmi and com.oblador device interfaces. Two tests wrap
 * each named system service with AsInterface and round-trip text through fresh temporary paths.
 * One test drives readBackNode from the Java side into a managed override, and a theory checks how
 * Java class names map to managed types.
 */
using System;
using System.IO;
using Android.OS;
using Android.Runtime;
using Com.Mmi;
using Com.Oblador;
using Java.Interop;
using Xunit;

namespace SolvaLin.Tests
{
    public class SerialPortBindingTests
    {
        /// <summary>
        /// Each call makes a new temporary subdirectory, so every returned path is unique; only the
        /// directory exists, not the named file.
        /// </summary>
        static string Temp(string name) => Path.Combine(Directory.CreateTempSubdirectory().FullName, name);

        [Fact]
        public void MmiServiceRoundTripsThroughAsInterface()
        {
            IMmiDevice mmi = MmiDeviceStub.AsInterface(ServiceManager.GetService("com.mmi.IMmiDevice"));
            string node = Temp("node"), file = Temp("file");
            mmi.WriteForBackNode(node, "1");
            mmi.WriteToFile(file, "mmi text");
            Assert.Equal("1", mmi.ReadBackNode(node));
            Assert.Equal("mmi text", mmi.ReadToFile(file));
        }

        [Fact]
        public void ObladorServiceRoundTripsThroughAsInterface()
        {
            IObladorDevice oblador = ObladorDeviceStub.AsInterface(ServiceManager.GetService("com.oblador.IObladorDevice"));
            string file = Temp("file");
            oblador.WriteToFile(file, "oblador text");
            Assert.Equal("oblador text", oblador.ReadToFile(file));
        }

        /// <summary>
        /// Only ReadBackNode works and the others throw, so the JNI test passes only if the call is
        /// dispatched to this override, e.g. "x" gives "node x".
        /// </summary>
        class NodeDevice : MmiDeviceStub
        {
            public override string ReadBackNode(string p0) => "node " + p0;
            public override string ReadToFile(string p0) => throw new NotSupportedException();
            public override void WriteForBackNode(string p0, string p1) => throw new NotSupportedException();
            public override void WriteToFile(string p0, string p1) => throw new NotSupportedException();
        }

        [Fact]
        public unsafe void JavaCallReachesManagedReadBackNode()
        {
            var device = new NodeDevice();
            var a = stackalloc JniArgumentValue[1];
            a[0] = new JniArgumentValue(JNIEnv.NewString("x"));
            // The member key is the Java name plus its JNI signature: readBackNode takes one
            // String and returns a String. It is invoked on the managed device with the single
            // argument built above.
            var r = new XAPeerMembers("com/mmi/IMmiDevice", typeof(IMmiDevice)).InstanceMethods
                .InvokeAbstractObjectMethod("readBackNode.(Ljava/lang/String;)Ljava/lang/String;", device, a);
            // TransferLocalRef hands the returned local reference to GetString along with the duty
            // of releasing it.
            Assert.Equal("node x", JNIEnv.GetString(r.Handle, JniHandleOwnership.TransferLocalRef));
        }

        [Theory]
        [InlineData("com/mmi/IMmiDevice$Stub", typeof(MmiDeviceStub))]
        [InlineData("com/oblador/IObladorDevice$Stub", typeof(ObladorDeviceStub))]
        [InlineData("com/mmi/IMmiDevice$Proxy", null)]
        public void JavaNameMapsToManagedType(string javaName, Type expected)
        {
            // The $Proxy name expects null, meaning no managed type is registered for it.
            Assert.Equal(expected, TypeManager.GetJavaToManagedType(javaName));
        }
    }
}
