/*
 * Collects postfix tokens in two synchronized forms: a queue of individual tokens and a single
 * concatenated string. Append feeds both, Clear empties both, and the getters expose the token
 * count, the live queue and the concatenated text.
 */
using System.Collections.Generic;
using System.Text;

  // token container
  internal sealed class TextBuffer {
    private readonly Queue<string> postfixNotation = new Queue<string>();
    private readonly StringBuilder postfixBuilder = new StringBuilder();
    public TextBuffer() {
    }
    public int GetCount() {
      return this.postfixNotation.Count;
    }
    /// <summary>
    /// The live queue is returned, not a copy. Dequeuing from it lowers GetCount, while GetText
    /// still includes every token appended since the last Clear. For example, appending "3" and "4"
    /// gives a count of 2 and the text "34".
    /// </summary>
    public Queue<string> GetQueue() {
      return this.postfixNotation;
    }
    public string GetText() {
      return this.postfixBuilder.ToString();
    }
    public void Clear() {
      this.postfixNotation.Clear();
      this.postfixBuilder.Clear();
    }

    public void Append(string s) {
      this.postfixNotation.Enqueue(s);
      this.postfixBuilder.Append(s);
    }
  }
