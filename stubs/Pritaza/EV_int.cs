// Stand-in for the Pritaza int holder (Pritaza.EV_int): keeps the value as a plain int.

namespace Pritaza
{
    public class EV_int
    {
        int value;

        public EV_int()
        {
        }

        public EV_int(int value)
        {
            this.value = value;
        }

        public int GetValue()
        {
            return value;
        }

        public void SetValue(int value)
        {
            this.value = value;
        }
    }
}
