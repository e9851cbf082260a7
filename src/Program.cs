using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("MotoJump")]
[assembly: AssemblyDescription("A challenging physics based 2D side-view motorcycle game.")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyProduct("MotoJump")]
[assembly: AssemblyVersion("1.0.0.0")]
#if DEBUG
[assembly: AssemblyFileVersion("1.2.0.1")]
#else
[assembly: AssemblyFileVersion("1.0.0.0")]
#endif

// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("36d2c482-8e0b-4e04-91ba-6785e2b8d870")]

namespace MotoJump
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
#endif
}
