/*
 * Generic contract for taking a measurement that yields a TType value.
 */
namespace LorriTra.Metrics
{
public interface IMetric<TType>
{
    TType Measure();
}
}
