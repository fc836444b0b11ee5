/*
 * Startup failure reasons; ComNotRegistered is set to 1, so the others take 2 to 4 and 0 names
 * none.
 */
using DLReader.Configuration;
using DLReader.Logic;
using DotNetBookEngine = Dalrifen.BookEngine;

namespace DLReader.Presentation
{
    public enum StartupFailure
    {
        ComNotRegistered = 1,   
        ComModuleAbsent,        
        ComClassVersionWrong,   
        EngineInitFailed
    }
}
