/*
 * A single message that can carry further included messages; the base constructor takes the method
 * and data.
 */
using System.Collections.Generic;

namespace IQ.JSON {
public class IQSingleMessageHTTPRequest : IQSingleMessage {
  //Linked messages
  public IList<IQSingleMessage> include;

  /// <summary>
  /// Leaves include null until a caller assigns it.
  /// </summary>
  public IQSingleMessageHTTPRequest( string aMethod, IQData aData ):base(aMethod,aData) {
  }
}

}
