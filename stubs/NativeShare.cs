// Stand-in for the native share plugin: prints what would be shared.
using System;

namespace CydeVik.Social {
    public static class NativeShare {
        public static void Share(string title, string text) {
            Console.WriteLine("Share: " + title + " | " + text);
        }
    }
}
