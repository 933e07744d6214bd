/// <summary>
/// Logical combinator choice: OperatorAnd is 0, OperatorOr is 1.
/// </summary>
public enum LrdArrayOperatorType {
  OperatorAnd,
  OperatorOr
}
