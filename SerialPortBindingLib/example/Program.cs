using System;
using System.IO;
using Android.OS;
using Com.Mmi;
using Com.Oblador;

// Binds both vendor device services, writes a node and files under a temp folder through them and reads them back.
string dir = Directory.CreateTempSubdirectory("serialport-").FullName;

IMmiDevice mmi = MmiDeviceStub.AsInterface(ServiceManager.GetService("com.mmi.IMmiDevice"));
string node = Path.Combine(dir, "enable"), mmiFile = Path.Combine(dir, "mmi.txt");
mmi.WriteForBackNode(node, "1");
mmi.WriteToFile(mmiFile, "hello from IMmiDevice");
Console.WriteLine($"mmi node {node}: {mmi.ReadBackNode(node)}");
Console.WriteLine($"mmi file {mmiFile}: {mmi.ReadToFile(mmiFile)}");

IObladorDevice oblador = ObladorDeviceStub.AsInterface(ServiceManager.GetService("com.oblador.IObladorDevice"));
string obladorFile = Path.Combine(dir, "oblador.txt");
oblador.WriteToFile(obladorFile, "hello from IObladorDevice");
Console.WriteLine($"oblador file {obladorFile}: {oblador.ReadToFile(obladorFile)}");
