/// <summary>
/// Comparison operators a query condition can use, including set membership and existence checks.
/// </summary>
public enum ParseQueryComparison
{
	Equal,
	NotEqual,
	LessThan,
	LessThanOrEqual,
	GreaterThan,
	GreaterThanOrEqual,
	In,
	NotIn,
	Exists
}
