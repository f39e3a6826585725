using TorreNex.Processor.Modules.Collections;

namespace TorreNex.Processor.Modules
{
}
