/*
 * Plain holder for an id, name and type, all settable strings.
 */
namespace ObteRio
{
    public class StandarObjectList
    {
        public string ObjectId { get; set; }

        public string ObjectName { get; set; }

        public string ObjectType { get; set; }
    }
}
