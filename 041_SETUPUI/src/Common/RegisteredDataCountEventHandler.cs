/*
 * Handler signature taking the sender and a DataCountCheckCountEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void DataCountCheckCountEventHandler(object sender, DataCountCheckCountEventArg e);
}
