// Replaces CodeControl's ModelRef<T>: a reference to one model.
namespace CodeControl
{
    public class ModelRef<T> where T : Model
    {
        public T Model { get; set; }

        public ModelRef()
        {
        }

        public ModelRef(T model)
        {
            Model = model;
        }
    }
}
