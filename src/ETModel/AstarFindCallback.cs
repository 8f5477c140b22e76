using System.Collections.Generic;

namespace ETModel
{
    /// <summary>
    /// Receives the path an AstarPathfinder found, start excluded and target included; empty when
    /// there is none.
    /// </summary>
    public delegate void AstarFindCallback(List<AstarNode> path);
}
