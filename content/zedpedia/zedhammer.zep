{
Zed Hammer
Research
3
zedphoto
0
0
}
{
Research into a stronger siege artillery, after the Siege Artillery research.
}
