/*
 * Gives an empty class a fixed COM GUID and ProgId, with no generated class interface.
 */
using System;
using System.Runtime.InteropServices;

namespace Mobsu
{
    [Guid("015470d9-a502-4a97-9b94-de4ed19a116e")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Mobsu.Class1")]
    public class ComBridge
    {
    }
}
