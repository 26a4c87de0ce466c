/*
 * Holds a login reply as two settable strings, msg and msgvalue.
 */
using Newtonsoft.Json.Linq;

namespace SeldaLor.User
{
    class PriviniaLoginSuccessModel
    {
        public string msg { get; set; }

        public string msgvalue { get; set; }
    }
}
