/*
 * WCF contract through which clients request an MSI install or check that the service answers.
 */
using System.ServiceModel;

namespace ZalneTo
{
    [ServiceContract]
    public interface ISolbeniaUpdateService
    {
        [OperationContract]
        bool Install(UpdateInfo info);

        [OperationContract]
        bool Ping();
    }
}
