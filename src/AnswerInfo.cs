/// <summary>
/// Holds a single integer named correct, which defaults to zero.
/// </summary>
public class AnswerInfo
{
	public int correct = 0;

}
