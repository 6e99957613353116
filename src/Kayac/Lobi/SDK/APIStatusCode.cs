/*
 * Status codes: 0 is Success, and the error codes are 100 to 102.
 */
using UnityEngine;

namespace Kayac.Lobi.SDK{
    public enum APIStatusCode{
        Success = 0,
        NetworkError = 100,
        ResponseError = 101,
        FatalError = 102
    }
}
