/*
 * Transforms text by inserting the input into a fixed format pattern decoded from UTF-8 bytes.
 */
using System;
using System.Text;

  internal sealed class NameFormatter : TextTransform {

    //****************
    public override string Transform(string s) {
      // String.Format puts s wherever the decoded pattern has a {0} placeholder.
      return String.Format(Encoding.UTF8.GetString(new byte[] { 91, 65, 45, 90, 93, 43 }), s);
    }
  }
